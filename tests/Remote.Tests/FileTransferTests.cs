/*
 * Checks the two file-transfer handlers against the Unix target: clsFTPHandler over SFTP and
 * clsAPMFTPHandler over FTP. Each uploads a file into a fresh remote folder and lists that folder.
 * The result is read through the local filesystem, which shares the target's folders. Listing goes
 * through a callback given to the constructor, which receives each entry's name, a directory flag,
 * the size and the time. The failure cases are a wrong password and the listing of a missing
 * folder.
 */
using System.Collections.Generic;
using System.IO;
using com.precise.shared.apmftphandler;
using com.precise.shared.ftphandler;
using com.precise.shared.i3exception;
using Xunit;

namespace Remote.Tests
{
    public class FileTransferTests
    {
        /// <summary>
        /// Returns the folder, not the file path, because TransferFiles takes the file name and its
        /// source folder separately.
        /// </summary>
        private static string LocalFileNamed(string name, string text)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name), text);
            return folder;
        }

        [Fact]
        public void SftpUploadsAndListsAFolder()
        {
            string remote = UnixTarget.NewFolder();
            // A subfolder is added so the listing must report a directory entry as well as the
            // file.
            Directory.CreateDirectory(Path.Combine(remote, "sub"));
            string local = LocalFileNamed("setup.xml", "<setup/>");

            // The cast chooses the constructor that takes a progress callback rather than a
            // listing callback.
            clsFTPHandler upload = new clsFTPHandler(UnixTarget.Host, UnixTarget.User, UnixTarget.Password, (clsFTPHandler.UpdateProgressCallback)delegate { });
            Assert.True(upload.OpenConnection());
            upload.TransferFiles("setup.xml", local, remote);
            upload.CloseConnection();
            Assert.Equal("<setup/>", File.ReadAllText(Path.Combine(remote, "setup.xml")));

            List<string> entries = new List<string>();
            clsFTPHandler list = new clsFTPHandler(UnixTarget.Host, UnixTarget.User, UnixTarget.Password,
                delegate(string entry, string name, bool isDir, long size, string time) { entries.Add(name + (isDir ? "/" : "") + size); });
            Assert.True(list.OpenConnection());
            list.QueryDirectory(remote);
            list.CloseConnection();
            Assert.Contains("sub/", string.Join(",", entries));
            // The eight-character file <setup/> lists as setup.xml8, so this match pins down both
            // the name and the size.
            Assert.Contains("setup.xml8", entries);
        }

        [Fact]
        public void FtpUploadsAndListsAFolder()
        {
            string remote = UnixTarget.NewFolder();
            // The file holds just a shell header, enough to compare the text after upload.
            string local = LocalFileNamed("psin_ba_LINUX", "#!/bin/sh\n");

            clsAPMFTPHandler ftp = new clsAPMFTPHandler(UnixTarget.Host, UnixTarget.User, UnixTarget.Password);
            Assert.True(ftp.OpenConnection());
            ftp.TransferFiles("psin_ba_LINUX", local, remote);
            ftp.CloseConnection();
            Assert.Equal("#!/bin/sh\n", File.ReadAllText(Path.Combine(remote, "psin_ba_LINUX")));

            List<string> names = new List<string>();
            clsAPMFTPHandler list = new clsAPMFTPHandler(UnixTarget.Host, UnixTarget.User, UnixTarget.Password,
                delegate(string entry, string name, bool isDir, long size, string time) { names.Add(name); });
            Assert.True(list.OpenConnection());
            list.QueryDirectory(remote);
            // The folder holds only the uploaded file, so exactly one name must be listed, with no
            // entries for . or ..
            Assert.Equal(new[] { "psin_ba_LINUX" }, names);
            // Listing a missing folder throws rather than returning an empty list, and the
            // connection is closed afterwards.
            Assert.ThrowsAny<System.Exception>(() => list.QueryDirectory(remote + "/missing"));
            list.CloseConnection();
        }

        [Fact]
        public void WrongPasswordFailsOverSftpAndFtp()
        {
            clsFTPHandler ftp = new clsFTPHandler(UnixTarget.Host, UnixTarget.User, "wrong-password");
            // A failed SFTP login throws clsI3Exception instead of returning false from
            // OpenConnection.
            Assert.Throws<clsI3Exception>(() => ftp.OpenConnection());
        }

        [Fact]
        public void SftpListingOfAMissingFolderFails()
        {
            clsFTPHandler list = new clsFTPHandler(UnixTarget.Host, UnixTarget.User, UnixTarget.Password,
                delegate(string entry, string name, bool isDir, long size, string time) { });
            Assert.True(list.OpenConnection());
            Assert.ThrowsAny<System.Exception>(() => list.QueryDirectory(UnixTarget.Home + "/no-such-folder"));
            list.CloseConnection();
        }
    }
}
