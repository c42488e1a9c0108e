/*
 * Labels the current request path with ASP.NET asynchronous-page phase information.
 * getUriWithAsyncInfo reads the current execution file path, lets AddAsyncInfoToUri append a
 * begin, middle or end suffix, and lowercases the result. A Page is taken either directly or from
 * a PageAsyncTask's end-handler target, then FillAsyncInfo reads IsAsync and, by reflection,
 * whether the async point was reached. Results go into the shared Tracker.threadInfo fields, and
 * lookup failures are logged, when logging is enabled, instead of being thrown.
 */
using System;
using System.Web;


namespace Alvovio.APM.I4DotNet.Collector.Tracker
{
    class AsyncHelper
    {
        /// <summary>
        /// Returns the page only when the task's end handler is bound to a Page instance; a null
        /// task, any other target, or an exception gives null.
        /// </summary>
        public static System.Web.UI.Page GetPageFromAsyncTask(System.Web.UI.PageAsyncTask asyncTask)
        {
            try
            {
                if (asyncTask == null)
                {
                    return null;
                }
                object endTarget = asyncTask.EndHandler.Target;
                if (endTarget is System.Web.UI.Page)
                    return endTarget as System.Web.UI.Page;
                return null;
            }
            catch (Exception e)
            {
                if (Tracker.disableLogger == false)
                    Tracker.WriteToLog("Exception getting Async status: " + e.ToString(),
                                          0,
                                            Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.CONFIG);
                return null;
            }

        }
            
            

        /// <summary>
        /// Tracker.threadInfo.httpContext must be set, because the path is read from its request
        /// first. For example, on an async page before its async point, an HTTP invocation on
        /// System.Web.UI.Page turns /Shop/Cart.aspx into /shop/cart.aspx - async page begin.
        /// </summary>
        public static string getUriWithAsyncInfo(object obj, Alvovio.APM.I4DotNet.Collector.Protocol.Utils.MethodTypes currInvocationType)
        {
            string path = Tracker.threadInfo.httpContext.Request.CurrentExecutionFilePath;

            AsyncHelper.AddAsyncInfoToUri(obj, currInvocationType, ref path);

            return path.ToLower();
        }
        /// <summary>
        /// httpPath stays unchanged when obj is null, when it is neither a Page nor a
        /// PageAsyncTask, or when it yields no page.
        /// </summary>
        private static void AddAsyncInfoToUri(object obj, Alvovio.APM.I4DotNet.Collector.Protocol.Utils.MethodTypes currInvocationType, ref string httpPath)
        {
            System.Web.UI.Page page = null;
            if (obj == null)
                return;

            if (obj is System.Web.UI.PageAsyncTask)
            {
                page = GetPageFromAsyncTask(obj as System.Web.UI.PageAsyncTask);
            }
            else if (obj is System.Web.UI.Page)
            {
                page = obj as System.Web.UI.Page;
            }
            if (page == null)
                return;

            try
            {
                // The results are written straight into Tracker.threadInfo, which is the same
                // state that the checks below read.
                FillAsyncInfo(page, out Tracker.threadInfo.isAsyncPage, out Tracker.threadInfo.asyncPointReached);
                if (Tracker.disableLogger == false) Tracker.WriteToLog("Page async = " + Tracker.threadInfo.isAsyncPage,
                                          0,
                                            Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.CONFIG);
                if (Tracker.threadInfo.isAsyncPage)
                {
                    // Begin and end suffixes apply only to an HTTP invocation on
                    // System.Web.UI.Page, or to any PageAsyncTask invocation, as judged by
                    // threadInfo.typeName. Any other call on an async page is marked as the
                    // middle.
                    if ((currInvocationType == Alvovio.APM.I4DotNet.Collector.Protocol.Utils.MethodTypes.HTTP &&
                        Tracker.threadInfo.typeName.Equals("System.Web.UI.Page")) ||
                        Tracker.threadInfo.typeName.Equals("System.Web.UI.PageAsyncTask"))
                    {
                        if (Tracker.threadInfo.asyncPointReached)
                        {
                            httpPath += " - async page end";
                        }
                        else
                        {
                            httpPath += " - async page begin";
                        }
                        if (Tracker.disableLogger == false) Tracker.WriteToLog("Page async - After async point = " + Tracker.threadInfo.asyncPointReached + ", httpPath = '" + httpPath + "'",
                                                  0,
                                                    Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.CONFIG);

                    }
                    else
                        httpPath += " - async page middle";
                }


            }
            catch (Exception e)
            {
                if (Tracker.disableLogger == false)
                    Tracker.WriteToLog("Exception getting Async status: " + e.ToString(),
                                          0,
                                            Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.CONFIG);
            }
        }
        /// <summary>
        /// asyncPointReached defaults to false and stays false when reflection cannot read the
        /// _asyncInfo member or its AsyncPointReached property. isAsyncPage always comes from
        /// Page.IsAsync.
        /// </summary>
        private static void FillAsyncInfo(System.Web.UI.Page page, out bool isAsyncPage, out bool asyncPointReached)
        {
            isAsyncPage = page.IsAsync;
            asyncPointReached = false;
            object asyncInfo = Utils.GetPageMemberUsingReflaction(page, "_asyncInfo");
            if (asyncInfo == null)
            {
                if (Tracker.disableLogger == false)
                    Tracker.WriteToLog("CheckAsyncStatus - PageAsyncInfo not avilable",
                                          0,
                                            Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.CONFIG);
                return;
            }
            object isReached = Utils.GetPropertyUsingReflactionNoCasting(asyncInfo, "AsyncPointReached");
            if (isReached == null)
            {
                if (Tracker.disableLogger == false)
                    Tracker.WriteToLog("CheckAsyncStatus - AsyncPointReached not avilable",
                                          0,
                                            Alvovio.APM.I4DotNet.Collector.InfraWrappers.Level.CONFIG);
                return;
            }
            // Convert.ToBoolean takes the boxed value. A value it cannot convert throws, and that
            // exception is caught by the handler in AddAsyncInfoToUri.
            asyncPointReached = Convert.ToBoolean(isReached);

        }


    }
}
