/*
 * Turns typed objects into JSON strings and already-parsed objects back into typed values. Each
 * call builds its own JavaScriptSerializer with an XmlJavaScriptConverter for the target type.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Script.Serialization;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    /// <summary>
    /// Helper class to serialize the response objects to MAPI format
    /// </summary>
    public class JavaScriptSerializerHelper
    {
        public static string GetMapiRequest<T>(T data)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            // The converter must be registered before Serialize runs. T comes from the argument's
            // compile-time type, not its runtime type.
            js.RegisterConverters(new List<JavaScriptConverter>(new JavaScriptConverter[] { new XmlJavaScriptConverter<T>() }));

            return js.Serialize(data);
        }

        public static T ConvertToType<T>(object obj)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            js.RegisterConverters(new List<JavaScriptConverter>(new JavaScriptConverter[] { new XmlJavaScriptConverter<T>() }));

            // This maps an already-parsed object, such as a dictionary, onto T without parsing any
            // text.
            return js.ConvertToType<T>(obj);
        }
    }
}
