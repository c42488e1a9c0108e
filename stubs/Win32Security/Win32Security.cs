// Stand-in for the outside library Win32Security.dll (namespace Microsoft.Win32.Security, a wrapper over
// the advapi32 token and security-descriptor calls), which is not served by NuGet. Only the members that
// parts 024 (dotNETmodules) and 025 (welsadex_security) call are here, doing the work with Linux's own
// means: a process token is the process's real uid (/proc/<pid>/status), an account is a user or group
// of /etc/passwd and /etc/group ("Everyone" is the "other" class), and a file's DACL is its POSIX ACL
// (system.posix_acl_access, and for inheritable ACEs system.posix_acl_default) or, without one, its
// owner/group/other mode bits. Full control (0x1F01FF) is rwx. An inheritable ACE added to a folder applies
// to the folder itself and to what is created in it; a default entry read back is inherit-only.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.Win32.Security
{
	[Flags]
	public enum TokenAccessType
	{
		TOKEN_QUERY = 0x0008,
		TOKEN_QUERY_SOURCE = 0x0010,
	}

	[Flags]
	public enum AccessType
	{
		FILE_GENERIC_EXECUTE = 0x1200A0,
		FILE_GENERIC_WRITE = 0x120116,
		FILE_GENERIC_READ = 0x120089,
		FILE_ALL_ACCESS = 0x1F01FF,
	}

	[Flags]
	public enum AceFlags
	{
		OBJECT_INHERIT_ACE = 0x1,
		CONTAINER_INHERIT_ACE = 0x2,
	}

	public enum SECURITY_INFORMATION
	{
		DACL_SECURITY_INFORMATION = 0x4,
	}

	public enum SE_OBJECT_TYPE
	{
		SE_FILE_OBJECT = 1,
	}

	/// <summary>An account: a user (uid), a group (gid) or Everyone.</summary>
	public class Sid
	{
		internal const string Everyone = "Everyone";
		internal readonly bool IsGroup;
		internal readonly uint Id;
		private readonly string name;

		public Sid(string accountName)
		{
			// "DOMAIN\name" names the same local account as "name".
			name = accountName.Substring(accountName.LastIndexOf('\\') + 1);
			if (name == Everyone) return;
			string[] entry = Find("/etc/passwd", 0, name);
			if (entry == null)
			{
				entry = Find("/etc/group", 0, name);
				IsGroup = true;
			}
			if (entry == null)
				throw new ArgumentException("No mapping between account names and security IDs was done: " + accountName);
			Id = uint.Parse(entry[2]);
		}

		internal Sid(bool isGroup, uint id)
		{
			IsGroup = isGroup;
			Id = id;
			string[] entry = Find(isGroup ? "/etc/group" : "/etc/passwd", 2, id.ToString());
			name = entry != null ? entry[0] : id.ToString();
		}

		private static string[] Find(string file, int field, string value)
		{
			foreach (string line in File.ReadAllLines(file))
			{
				string[] entry = line.Split(':');
				if (entry.Length > 2 && entry[field] == value) return entry;
			}
			return null;
		}

		internal bool IsEveryone { get { return name == Everyone; } }
		public string AccountName { get { return name; } }
		public string CanonicalName { get { return Environment.MachineName + "\\" + name; } }
	}

	public class Ace
	{
		private readonly Sid sid;
		private readonly AccessType accessType;
		private readonly AceFlags flags;

		protected Ace(Sid sid, AccessType accessType, AceFlags flags)
		{
			this.sid = sid;
			this.accessType = accessType;
			this.flags = flags;
		}

		public Sid Sid { get { return sid; } }
		public AccessType AccessType { get { return accessType; } }
		public AceFlags Flags { get { return flags; } }
	}

	public class AceAccessAllowed : Ace
	{
		public AceAccessAllowed(Sid sid, AccessType accessType) : base(sid, accessType, 0) {}
		public AceAccessAllowed(Sid sid, AccessType accessType, AceFlags flags) : base(sid, accessType, flags) {}
	}

	public class Dacl
	{
		internal readonly ArrayList Aces = new ArrayList();

		public void AddAce(Ace ace) { Aces.Add(ace); }
		public int AceCount { get { return Aces.Count; } }
		public Ace GetAce(int index) { return (Ace)Aces[index]; }
	}

	public class SecurityDescriptor
	{
		private const string AccessAttr = "system.posix_acl_access";
		private const string DefaultAttr = "system.posix_acl_default";
		private const ushort USER_OBJ = 0x01, USER = 0x02, GROUP_OBJ = 0x04, GROUP = 0x08, MASK = 0x10, OTHER = 0x20;
		private const uint UNDEFINED_ID = 0xFFFFFFFF;
		private const AceFlags Inherit = AceFlags.OBJECT_INHERIT_ACE | AceFlags.CONTAINER_INHERIT_ACE;
		private const AceFlags InheritOnly = (AceFlags)0x8;

		[DllImport("libc", SetLastError=true)]
		private static extern long getxattr(string path, string name, byte[] value, ulong size);
		[DllImport("libc", SetLastError=true)]
		private static extern int setxattr(string path, string name, byte[] value, ulong size, int flags);

		private Dacl dacl = new Dacl();
		private uint owner, group;

		public Dacl Dacl { get { return dacl; } }
		public void SetDacl(Dacl newDacl) { dacl = newDacl; }

		public static SecurityDescriptor GetFileSecurity(string fileName, SECURITY_INFORMATION info)
		{
			return GetNamedSecurityInfo(fileName, SE_OBJECT_TYPE.SE_FILE_OBJECT, info);
		}

		public static SecurityDescriptor GetNamedSecurityInfo(string objectName, SE_OBJECT_TYPE type, SECURITY_INFORMATION info)
		{
			string path = Native(objectName);
			SecurityDescriptor sd = new SecurityDescriptor();
			string[] st = Stat(path);
			sd.owner = uint.Parse(st[0]);
			sd.group = uint.Parse(st[1]);
			int mode = Convert.ToInt32(st[2], 8);
			ArrayList access = ReadAcl(path, AccessAttr);
			if (access == null)
			{
				access = new ArrayList();
				access.Add(new uint[] { USER_OBJ, (uint)(mode >> 6) & 7, UNDEFINED_ID });
				access.Add(new uint[] { GROUP_OBJ, (uint)(mode >> 3) & 7, UNDEFINED_ID });
				access.Add(new uint[] { OTHER, (uint)mode & 7, UNDEFINED_ID });
			}
			sd.AddAces(access, 0);
			ArrayList inherited = ReadAcl(path, DefaultAttr);
			if (inherited != null) sd.AddAces(inherited, Inherit | InheritOnly);
			return sd;
		}

		public void SetFileSecurity(string fileName, SECURITY_INFORMATION info)
		{
			SetNamedSecurityInfo(fileName, SE_OBJECT_TYPE.SE_FILE_OBJECT, info);
		}

		public void SetNamedSecurityInfo(string objectName, SE_OBJECT_TYPE type, SECURITY_INFORMATION info)
		{
			string path = Native(objectName);
			SortedList own = WriteAcl(path, AccessAttr, 0, null);
			if (Directory.Exists(path)) WriteAcl(path, DefaultAttr, Inherit, own);
		}

		private void AddAces(ArrayList entries, AceFlags flags)
		{
			foreach (uint[] e in entries)
			{
				if (e[0] == MASK) continue;
				Sid sid = e[0] == OTHER ? new Sid(Sid.Everyone)
					: new Sid(e[0] == GROUP_OBJ || e[0] == GROUP, e[0] == USER_OBJ ? owner : e[0] == GROUP_OBJ ? group : e[2]);
				dacl.AddAce(new AceAccessAllowed(sid, ToAccess(e[1]), flags));
			}
		}

		private SortedList WriteAcl(string path, string attr, AceFlags flags, SortedList own)
		{
			// One entry per tag and id; the entries of the ACEs that apply to the object itself (flags 0)
			// or that are inherited (Inherit), with the base entries kept from the ACEs read (a new
			// default ACL takes them from the object's own) and the mask covering the group class.
			SortedList entries = new SortedList();
			foreach (Ace ace in dacl.Aces)
			{
				if (flags == 0 ? (ace.Flags & InheritOnly) != 0 : (ace.Flags & Inherit) == 0) continue;
				Sid sid = ace.Sid;
				ushort tag = sid.IsEveryone ? OTHER : sid.IsGroup ? (sid.Id == group ? GROUP_OBJ : GROUP) : (sid.Id == owner ? USER_OBJ : USER);
				uint id = (tag == USER || tag == GROUP) ? sid.Id : UNDEFINED_ID;
				ulong key = ((ulong)tag << 32) | id;
				uint perm = ToPerm(ace.AccessType) | (entries.ContainsKey(key) ? ((uint[])entries[key])[1] : 0);
				entries[key] = new uint[] { tag, perm, id };
			}
			if (entries.Count == 0) return null;
			uint mask = 0;
			foreach (ushort tag in new ushort[] { USER_OBJ, GROUP_OBJ, OTHER })
			{
				ulong key = ((ulong)tag << 32) | UNDEFINED_ID;
				if (!entries.ContainsKey(key)) entries[key] = own != null ? own[key] : new uint[] { tag, 0, UNDEFINED_ID };
			}
			foreach (uint[] e in entries.Values)
				if (e[0] == USER || e[0] == GROUP || e[0] == GROUP_OBJ) mask |= e[1];
			entries[((ulong)MASK << 32) | UNDEFINED_ID] = new uint[] { MASK, mask, UNDEFINED_ID };
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write((uint)2);
			foreach (uint[] e in entries.Values)
			{
				w.Write((ushort)e[0]);
				w.Write((ushort)e[1]);
				w.Write(e[2]);
			}
			byte[] data = ms.ToArray();
			if (setxattr(path, attr, data, (ulong)data.Length, 0) != 0)
				throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error(), "Cannot set the ACL of " + path);
			return entries;
		}

		private static ArrayList ReadAcl(string path, string attr)
		{
			byte[] data = new byte[4096];
			long len = getxattr(path, attr, data, (ulong)data.Length);
			if (len < 4) return null;
			ArrayList entries = new ArrayList();
			for (int i = 4; i + 8 <= len; i += 8)
				entries.Add(new uint[] { BitConverter.ToUInt16(data, i), BitConverter.ToUInt16(data, i + 2), BitConverter.ToUInt32(data, i + 4) });
			return entries;
		}

		private static AccessType ToAccess(uint perm)
		{
			if (perm == 7) return AccessType.FILE_ALL_ACCESS;
			AccessType at = 0;
			if ((perm & 4) != 0) at |= AccessType.FILE_GENERIC_READ;
			if ((perm & 2) != 0) at |= AccessType.FILE_GENERIC_WRITE;
			if ((perm & 1) != 0) at |= AccessType.FILE_GENERIC_EXECUTE;
			return at;
		}

		private static uint ToPerm(AccessType at)
		{
			// FILE_READ_DATA, FILE_WRITE_DATA and FILE_EXECUTE (each generic right holds its own)
			uint perm = 0;
			if (((int)at & 0x1) != 0) perm |= 4;
			if (((int)at & 0x2) != 0) perm |= 2;
			if (((int)at & 0x20) != 0) perm |= 1;
			return perm;
		}

		private static string Native(string path)
		{
			path = Path.GetFullPath(path.Replace('\\', Path.DirectorySeparatorChar));
			if (!File.Exists(path) && !Directory.Exists(path))
				throw new FileNotFoundException("The system cannot find the file specified", path);
			return path;
		}

		private static string[] Stat(string path)
		{
			ProcessStartInfo psi = new ProcessStartInfo("stat", "-c %u:%g:%a \"" + path + "\"");
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			using (Process p = Process.Start(psi))
			{
				string output = p.StandardOutput.ReadToEnd().Trim();
				p.WaitForExit();
				return output.Split(':');
			}
		}
	}

	/// <summary>The access token of a process: its user.</summary>
	public class AccessToken : IDisposable
	{
		private readonly Sid user;

		protected AccessToken(Sid user) { this.user = user; }

		public Sid User { get { return user; } }
		public void Dispose() {}
	}

	public class AccessTokenProcess : AccessToken
	{
		public AccessTokenProcess(int pid, TokenAccessType desiredAccess) : base(OwnerOf(pid)) {}

		public static AccessToken TryOpenToken(int pid, TokenAccessType desiredAccess)
		{
			try
			{
				return new AccessTokenProcess(pid, desiredAccess);
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static Sid OwnerOf(int pid)
		{
			foreach (string line in File.ReadAllLines("/proc/" + pid + "/status"))
			{
				if (line.StartsWith("Uid:"))
					return new Sid(false, uint.Parse(line.Substring(4).Trim().Split('\t', ' ')[0]));
			}
			throw new UnauthorizedAccessException("Cannot open the token of process " + pid);
		}
	}
}
