/*
 * Holds one request's header name/value pairs in a Hashtable, including a cookie built from a
 * session id that all instances share through a static field; setTomcatSession learns that id from
 * a response, and the constructor, Clone and UpdateTomcatSession copy the current id into an
 * instance.
 */
using System;
using System.Collections;

using static com.precise.shared.clsRequest.clsRequest;

using System.Net;

namespace com.precise.shared.clsRequest.clsRequestMetaData
{
    public class clsRequestMetaData
    {
        private const string SERVICE_ID = "TARGET";

        public const string TOMCAT_SESSION = "JSESSIONID=";
        private Hashtable m_headers = new Hashtable();

        public static string TomcatSessionID;

        public clsRequestMetaData(  string serviceId, string strTimeout,
                                    string strRoute_Product, string strDebug
                                 )
        {
            setServiceId(serviceId);
            AddParameter("TIMEOUT", strTimeout);
            AddParameter("ROUTE_PRODUCT", strRoute_Product);
            AddParameter("DEBUG", strDebug);
            UpdateTomcatSession();
        }

        private clsRequestMetaData()
        {
        }

        public void UpdateTomcatSession()
        {
            // While TomcatSessionID is still null this yields just the prefix.
            AddParameter("cookie", TOMCAT_SESSION + TomcatSessionID);
        }

        /// <summary>
        /// Reads only the first Set-Cookie value, drops its first TOMCAT_SESSION.Length characters
        /// without checking them and cuts at the first ';', so "JSESSIONID=ABC; Path=/x" gives
        /// "ABC". Without a Set-Cookie header an already known id is kept; with none known it
        /// throws.
        /// </summary>
        public static void setTomcatSession(WebHeaderCollection headers)
        {
            string[] cookies = headers.GetValues("Set-Cookie");
            if (cookies == null)
            {
                if (TomcatSessionID != null)
                {
                    return;
                }

                throw new Exception("tomcat seesion cookie was not found");
            }
            string cookie_0 = cookies[0];

            int start = TOMCAT_SESSION.Length;
            int end = cookie_0.IndexOf(";");
            string sessionIDWithPath = cookie_0.Substring(start);
            TomcatSessionID = sessionIDWithPath.Split(';')[0];
        }

        public clsRequestMetaData Clone()
        {
            clsRequestMetaData r = new clsRequestMetaData();
            // A shallow copy of the table; the cookie is rewritten next so the copy carries the
            // current shared id.
            r.m_headers = (Hashtable)m_headers.Clone();
            r.UpdateTomcatSession();
            return r;
        }
#region Get set parameters, data fields
        public void setServiceId(String messageCode)
        {
            // Hashtable.Add throws on an existing key, hence the removal first.
            m_headers.Remove(SERVICE_ID);
            m_headers.Add(SERVICE_ID, messageCode);
        }

        public string GetServiceId()
        {
            return (string)this.m_headers[SERVICE_ID];
        }
        public void AddParameter(String strKey, String strValue)
        {
            m_headers[strKey] = strValue;
        }

        public Hashtable GetHeaderRequest()
        {
            return m_headers;
        }
#endregion

    }
}
