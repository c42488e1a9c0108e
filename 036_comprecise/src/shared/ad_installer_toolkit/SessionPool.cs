using System;
using System.Collections;
using com.precise.shared.logger;

namespace com.precise.shared.ad_installer_toolkit {
	/// <summary>
	/// Implements a pool of sessions that is used by the 
	/// parsers. This enables the reuse of sessions between hosts.
	/// </summary>
	public class SessionPool {
		private const int TIMER_WAIT = 300000;
		private const int SESSION_TIMEOUT = 300000;
		private static bool timer_ran = false;
		private static Hashtable m_sessions;
		private static System.Timers.Timer m_timer;

		// Prepares the session closing timer, the static CTOR is called
		// only once the first time the class is used.
		static SessionPool() {
			m_sessions = new Hashtable();

			// The timer is kept in a static field and enabled here.
			m_timer = new System.Timers.Timer();
			m_timer.Elapsed += new System.Timers.ElapsedEventHandler(CloseOldSessionsTimer);
			m_timer.Interval = TIMER_WAIT;
			m_timer.Enabled = true;
		}

		/// <summary>
		/// Closes and removes the connections that are not being
		/// used.
		/// </summary>
		public static void clean() {
			_closeSessions(false);
		}

		/// <summary>
		/// Looks up by the same key as getSession; a session in use is left in the pool and only
		/// logged.
		/// </summary>
		public static void clean(string hostname, OSType osType, string user, string password) {
			AbstractSession session = (AbstractSession)m_sessions[_getSessionKey(hostname, osType, user, password)];

			if (session != null) {
				if (session.IsBeingUsed)
					clsLogger.log("Session (" + session + ") cannot be closed - it is being used.", clsLogger.LogLevels.Info);
				else
					_closeSession(session);
			} else {
				clsLogger.log("Session (server: " + hostname + ", user: " + user + ") wasn't found in pool.", clsLogger.LogLevels.Info);
			}
		}

		/// <summary>
		/// Returns a session from the pool based on the given
		/// hostname, user and password.
		/// </summary>
		public static AbstractSession getSession(string hostname, OSType osType, string user, string password) {
			Pair<String, String> key = _getSessionKey(hostname, osType, user, password);

			// A pooled session is removed from the pool on checkout and must be handed back
			// through returnSession to be reused.
			if (m_sessions.ContainsKey(key)) {
				AbstractSession session = (AbstractSession)m_sessions[key];
				m_sessions.Remove(key);

				// data for windows host might change
				if (osType == OSType.Windows) {
					CPPISession cppiSession = session as CPPISession;
					if (cppiSession == null) {
						clsLogger.log("Error: A windows session is not a CPPISession, for server " + hostname, clsLogger.LogLevels.Severe);
						// Returned even though the type is wrong, so the caller still gets a
						// session.
						return session;
					}
					cppiSession.CPPIUser = user;
					cppiSession.CPPIPassword = password;
				}
				return session;
			}
			AbstractSession newSession;

			if (osType == OSType.Unix) {
				newSession = new TelnetSession(hostname, user, password);
			} else if (osType == OSType.Local) {
				newSession = new LocalSession(hostname, user, password);
			} else {
				newSession = new CPPISession(hostname, user, password);
			}

			clsLogger.log("Generated new session: " + newSession, clsLogger.LogLevels.Config);
			return newSession;
		}

		/// <summary>
		/// Returns the session to the pool. By doing this, the
		/// connection is kept alive until SESSION_TIMEOUT is
		/// reached. At that point, the session will be closed
		/// by the cleaner.
		/// </summary>
		public static void returnSession(AbstractSession session) {
			Pair<String, String> key = _getSessionKey(session);
			// If a session with the same key is already pooled, the returned one is closed instead.
			if (m_sessions.ContainsKey(key)) {
				if (session.IsOpen)
					session.physicalCloseSession();
				return;
			}
			m_sessions.Add(key, session);
		}

		/// <summary>
		/// This method closes and removes from the session
		/// pool, all the sessions whose timeout has elapsed.
		/// </summary>
		public static void CloseOldSessionsTimer(object source, System.Timers.ElapsedEventArgs e) {
			// A tick that arrives while the cleaner is still running returns at once.
			if (!timer_ran) {
				timer_ran = true;
			} else return;

			try {
				clsLogger.log("Running Closed Old Sessions Cleaner.", clsLogger.LogLevels.Info);
				_closeSessions(true);
			} catch (Exception ex) {
				clsLogger.log("Session Timer: Couldn't close old session.", clsLogger.LogLevels.Severe, ex);
			} finally {
				timer_ran = false;
			}
		}

		private static void _closeSessions(bool closeOldOnly) {
			long currentTime = DateTime.Now.Ticks;

			Pair<String, String>[] keys = new Pair<string, string>[m_sessions.Keys.Count];
			// Iterates over a copy of the keys because _closeSession removes entries while the
			// loop runs.
			m_sessions.Keys.CopyTo(keys, 0);

			foreach (Pair<String, String> key in keys) {
				AbstractSession session = (AbstractSession)m_sessions[key];

				if (session == null) continue; // for concurrency purposes
				if (session.IsBeingUsed) continue;

				if (closeOldOnly) {
					long lastSessionTime = session.LastSessionTime.Ticks;
					// Timeout is in milliseconds, converted to ticks: 300000 ms × 10000 =
					// 3,000,000,000 ticks, five minutes.
					if (currentTime - lastSessionTime > SESSION_TIMEOUT * TimeSpan.TicksPerMillisecond) {
						_closeSession(session);
					}
				} else {
					_closeSession(session);
				}
			}
		}

		private static void _closeSession(AbstractSession session) {
			clsLogger.log("Closing and removing session " + session, clsLogger.LogLevels.Config);
			Pair<String, String> key = _getSessionKey(session);
			// Removes by the key rebuilt from the session's current fields; if those changed since
			// it was pooled, the entry under the old key remains.
			m_sessions.Remove(key);

			if (session.IsOpen)
				session.physicalCloseSession();
		}

		private static Pair<String, String> _getSessionKey(String hostname, OSType osType, String user, String password) {
			Pair<String, String> key;
			// Unix keys leave out the OS type and always include the password; other types append
			// the password only when it is not null.
			if (osType == OSType.Unix)
				key = new Pair<String, String>(hostname, user + "," + password);
			else {
				String str = user + "," + osType;
				if (password != null) {
					str += "," + password;
				}
				key = new Pair<String, String>(hostname, str);
			}
			return key;
		}

		private static Pair<String, String> _getSessionKey(AbstractSession session) {
			return _getSessionKey(session.Hostname,
					session.OsType, session.User, session.Password);
		}
	}
}
