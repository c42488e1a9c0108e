/*
 * Reflection and formatting helpers for the tracker's HTTP interception. Some calls build
 * "class::method" labels and method signature strings, either from a MethodBase or from a chosen
 * stack frame. Others read public or non-public properties and fields by name. GetHttpContext
 * returns HttpContext.Current when it is set. For a PageAsyncTask, it falls back to getting the
 * Page through AsyncHelper and reading the page's "_context" member with
 * GetPageMemberUsingReflaction, logging through Tracker unless disableLogger is set.
 */
using System;
using System.Text;
using System.Web;
using System.Reflection;
using System.Web.UI;
using Alvovio.APM.I4DotNet.Collector.Aggregator;
using Alvovio.APM.I4DotNet.Collector.InfraWrappers;

namespace Alvovio.APM.I4DotNet.Collector.Tracker{
   public class Utils {
      /**************************************************************************************
       * In general low risk methos used for the ClassMethodIntercept mechanism of the 
       * HttpModules
       **************************************************************************************/
      public static String classMethodToString(String className, String methodName) {
         // Examples: ("http", "GET") gives "get", ("Foo", "Bar") gives "Foo::Bar", and ("Foo", "")
         // gives "Foo".
         if (className.Equals("http")) return methodName.ToLower();
         if (!methodName.Equals("")) return new StringBuilder(className).Append("::").Append(methodName).ToString(); ;

         return (className);
      }

      /// <summary>
      /// Resolves the type by name in the given assembly and converts obj to it, then reads the
      /// property on the result's runtime type, whether public or non-public.
      /// </summary>
      public static object GetPropertyUsingReflaction(object obj, string typeStr, string assemblyName, string properyName)
      {
         // load type fro 3d party DLL assembley
         Assembly assembly = Assembly.LoadWithPartialName(assemblyName);
         if (assembly == null)
            return null;
         Type t = assembly.GetType (typeStr);
         // ChangeType returns obj unchanged when it already has type t; otherwise obj must be
         // IConvertible, or the exception reaches the caller.
         object reflectedObj = Convert.ChangeType(obj, t);
         if (reflectedObj == null)
            return null;

         Type type = reflectedObj.GetType(); 
         PropertyInfo property = type.GetProperty(properyName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
         if (property == null)
            return null;
         object ret = property.GetValue(reflectedObj, null);
         return ret;
      }

      // In .NET 4.0, newly added support for asynchronous pages changes some of the internal page code
      public static object GetPageMemberUsingReflaction(Page page, string memberName)
      {
         Object ret = null;

         // load the System.Web DLL
         Assembly assembly = Assembly.LoadWithPartialName("System.Web");
         if (assembly == null)
            return null;
         Type t = assembly.GetType("System.Web.UI.Page");

         // Matches the name case-insensitively across public and non-public instance members; only
         // the first match is used.
         MemberInfo[] members = t.GetMember(memberName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public |
             BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
         if (members.Length < 1)
            return null;

         // Only fields and properties yield a value; methods and other member kinds leave ret
         // null.
         switch(members[0].MemberType)
         {
            case MemberTypes.Field:
               ret = ((FieldInfo)members[0]).GetValue(page);
               break;

            case MemberTypes.Property:
               ret = ((PropertyInfo)members[0]).GetValue(page, null);
               break;
         }

         return ret;
      }

      /// <summary>
      /// Reads the property from obj's own runtime type without loading or converting anything; a
      /// null obj throws.
      /// </summary>
      public static object GetPropertyUsingReflactionNoCasting (object obj,string properyName)
      {
         Type type = obj.GetType ();
         PropertyInfo property = type.GetProperty (properyName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
         if (property == null)
            return null;
         object ret = property.GetValue (obj, null);
         return ret;
      }

      // in .NET 4.0, the Http context is not retrievable from the web page in async calls
      // use the reflection mechanism to get it from the PageAsyncTask
      public static HttpContext GetHttpContext(object obj, string scope)
      {
         // get the regular http context
         if (HttpContext.Current != null)
         {
            return (HttpContext.Current);
         }

         // The fallback applies only when scope exactly equals "System.Web.UI.PageAsyncTask". A
         // null scope with a non-null obj throws here, outside the try.
         if ((obj == null) || (!scope.Equals("System.Web.UI.PageAsyncTask")))
         {
            // cannot find http context
            return null;
         }

         try
         {
            // use in case of Page async task
            Page page = AsyncHelper.GetPageFromAsyncTask((obj as PageAsyncTask));
            if (page == null)
               return (null);

            Object ret;
            // Reads the page's "_context" member, which is matched case-insensitively and may be a
            // field or a property.
            ret = GetPageMemberUsingReflaction(page, "_context");

            if (ret == null)
            {
               if (!Tracker.disableLogger)
               {
                  Tracker.WriteToLog("GetHttpContext - context not avilable", 0, Level.CONFIG);
               }
               return null;
            }

            HttpContext httpContext = ret as HttpContext;

            if (!Tracker.disableLogger)
            {
               Tracker.WriteToLog("GetHttpContext - context: " + httpContext.ToString(), 0,
                                  Level.CONFIG);
            }

            return httpContext;
         }
         catch (Exception e)
         {
            if (!Tracker.disableLogger)
            {
               Tracker.WriteToLog("Exception getting http context status: " + e.ToString(), 0, Level.CONFIG);
            }
            // Any failure in the async path is logged and turned into a null result.
            return null;
         }
      }

      /// <summary>
      /// Frame 0 is this method, so stepsBackInStack 1 is its direct caller. webServiceType
      /// receives the declaring type's full name, and the returned text comes from
      /// GetMethodNameAndParams. An index past the end of the stack yields no frame and throws.
      /// </summary>
      public static string GetWebServiceMethodFromStackTrace (ThreadInfo threadInfo, int stepsBackInStack, string prefix, out string webServiceType)
      {
         // now we need to know what is going on beyond this point
         System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(false);

         // get method name
         System.Diagnostics.StackFrame sf = stackTrace.GetFrame(stepsBackInStack/*there may be managed frame*/);

         // get the calling class name
         webServiceType = sf.GetMethod().DeclaringType.FullName;
         return (GetMethodNameAndParams(prefix, sf.GetMethod()));
      }

      /// <summary>
      /// Builds prefix, name and parameter type short names; for example, prefix "ws:" with Add(int
      /// a, string b) gives "ws:Add(Int32,String)", and a method with no parameters gives
      /// "ws:Add()".
      /// </summary>
      public static string GetMethodNameAndParams(string prefix, System.Reflection.MethodBase methodBase)
      {
         StringBuilder builder = new StringBuilder("");

         if (prefix != null)
         {
            builder.Append(prefix);
         }

         // add method name
         builder.Append(methodBase.Name);
         builder.Append("(");
         ParameterInfo[] paramsInfo = methodBase.GetParameters();

         // copy signature
         for (int i = 0; i < paramsInfo.Length - 1; i++)
         {
            builder.Append(paramsInfo[i].ParameterType.Name);
            builder.Append(",");
         }
         if (paramsInfo.Length > 0)
         {
            builder.Append(paramsInfo[paramsInfo.Length - 1].ParameterType.Name);
         }
         builder.Append(")");
         return (builder.ToString());
      }
   }
}
