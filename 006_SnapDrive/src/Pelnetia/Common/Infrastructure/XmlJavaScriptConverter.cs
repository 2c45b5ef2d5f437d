/*
 * Lets JavaScriptSerializer convert type T to and from JSON using the names from XmlSerializer
 * attributes instead of CLR member names. Serialize walks public fields and readable properties,
 * skipping XmlIgnore members, and builds nested dictionaries and lists. Deserialize creates a T
 * and, for each JSON key, sets the first public property whose serialized name matches. Both
 * directions use SerializeName, so a name written by Serialize is the key Deserialize looks for.
 * Deserialize handles only properties, not fields, and only a fixed set of value shapes; a value
 * it cannot match leaves the property at its default.
 */
using SnapDrive.Pelnetia.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using SnapDrive.Pelnetia.Common;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
    public class XmlJavaScriptConverter<T> : JavaScriptConverter
    {
        /// <summary>
        /// Returns null when type is not T, or when anything outside the per-property handler
        /// throws, such as T lacking a public parameterless constructor; the error is logged, not
        /// rethrown. The ArgumentNullException for a null dictionary is caught by the same handler,
        /// so the caller sees null.
        /// </summary>
        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            try
            {
                using (LogScope scope = new LogScope())
                {
                    if (dictionary == null)
                        throw new ArgumentNullException("dictionary");
                    if (type != typeof(T))
                        return null;

                    // Activator needs a public parameterless constructor; members absent from the
                    // JSON keep whatever this constructor sets.
                    T deserializeObject = (T)Activator.CreateInstance(typeof(T));

                    // The outer loop runs over JSON keys, so the cost is keys times properties;
                    // keys that match no property are ignored.
                    foreach (KeyValuePair<string, object> jsonKVPair in dictionary)
                    {
                        foreach (var property in type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty))
                        {
                            if (!property.IsDefined(typeof(XmlIgnoreAttribute), true))
                            {
                                var getMethod = property.GetGetMethod();
                                if (getMethod != null && getMethod.GetParameters().Length <= 0)
                                {
                                    // Example: a property with [XmlElement("size")] matches only
                                    // the key "size", not "Size", because String.Equals is ordinal
                                    // and case-sensitive.
                                    var serializeName = SerializeName(property);
                                    //If the CLASS (T) property is equivalent to AN INCOMING json value, then only update the objec
                                    if (!String.IsNullOrEmpty(serializeName) && String.Equals(serializeName, jsonKVPair.Key))
                                    {
                                        var instanceProperty = deserializeObject.GetType().GetProperty(property.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                                        // A read-only property ends the search for this key
                                        // through the break below, even if a later property has
                                        // the same name.
                                        if (null != instanceProperty && instanceProperty.CanWrite)
                                        {
                                            Type instancePropertyType = instanceProperty.PropertyType;

                                            // baseTpe keeps the generic definition, such as
                                            // Nullable<> or List<>, while instancePropertyType is
                                            // unwrapped; for int? the JSON value is compared with
                                            // int.
                                            Type baseTpe = instancePropertyType;
                                            if (instancePropertyType.IsGenericType)
                                            {
                                                baseTpe = instancePropertyType.GetGenericTypeDefinition();
                                                if (baseTpe == typeof(System.Nullable<>))
                                                {
                                                    instancePropertyType = Nullable.GetUnderlyingType(instancePropertyType);
                                                }
                                            }

                                            try
                                            {
                                                // A null JSON value makes GetType throw; the inner
                                                // catch logs it and the property keeps its default.
                                                var jsonType = jsonKVPair.Value.GetType();
                                                // Scalar path: any value that is not an array and is
                                                // not an ArrayList bound for a List<T> property.
                                                if (!jsonType.IsArray && !(baseTpe == typeof(List<>) && jsonKVPair.Value is System.Collections.ArrayList))
                                                {
                                                    // JavaScriptSerializer gives small JSON numbers as
                                                    // int, so int is accepted for long properties; other
                                                    // mismatches, such as a string for an int, set
                                                    // nothing.
                                                    if (instancePropertyType == jsonType ||
                                                    (instancePropertyType == typeof(long) && jsonType == typeof(int)))
                                                    {
                                                        instanceProperty.SetValue(deserializeObject, jsonKVPair.Value);
                                                    }
                                                    else if (instancePropertyType.IsEnum)
                                                    {
                                                        // Enum.Parse accepts the member name that Serialize
                                                        // writes, and also a numeric string; an unknown name
                                                        // throws into the inner catch.
                                                        instanceProperty.SetValue(deserializeObject, Enum.Parse(instancePropertyType, jsonKVPair.Value.ToString()));
                                                    }
                                                }
                                                else
                                                {
                                                    // Array values are applied only to List<T>
                                                    // properties; an array for any other property type
                                                    // is dropped without a log entry.
                                                    if (baseTpe == typeof(List<>))
                                                    {

                                                        // JSON arrays may arrive as object[] or as
                                                        // ArrayList, so both are turned into object[].
                                                        object[] arrayObject = jsonKVPair.Value as object[] ?? (jsonKVPair.Value as System.Collections.ArrayList).ToArray();
                                                        instancePropertyType = instancePropertyType.GetGenericArguments()[0];
                                                        // Only a List<object> property takes the list as is,
                                                        // because ToList yields List<object>.
                                                        if (instancePropertyType == typeof(Object))
                                                        {
                                                            instanceProperty.SetValue(deserializeObject, arrayObject.ToList());
                                                        }
                                                        else if (instancePropertyType == typeof(string))
                                                        {
                                                            // Elements that are not strings become null entries
                                                            // instead of failing.
                                                            var result = arrayObject.Select(value => (value as string)).ToList();
                                                            instanceProperty.SetValue(deserializeObject, result);
                                                        }
                                                        else if (instancePropertyType == typeof(SMCoreContracts.igroupInfoLunMapInfoType))
                                                        {
                                                            // Each element, normally a nested dictionary, is
                                                            // converted by the helper into the contract type.
                                                            var result = arrayObject.Select(value => (JavaScriptSerializerHelper.ConvertToType<SMCoreContracts.igroupInfoLunMapInfoType>(value))).ToList();
                                                            instanceProperty.SetValue(deserializeObject, result);
                                                        }
                                                        else if (instancePropertyType == typeof(SMCoreContracts.initiatorInfoType))
                                                        {
                                                            var result = arrayObject.Select(value => (JavaScriptSerializerHelper.ConvertToType<SMCoreContracts.initiatorInfoType>(value))).ToList();
                                                            instanceProperty.SetValue(deserializeObject, result);
                                                        }
                                                        else if (instancePropertyType == typeof(SMCoreContracts.lunMapInfoType))
                                                        {
                                                            var result = arrayObject.Select(value => (JavaScriptSerializerHelper.ConvertToType<SMCoreContracts.lunMapInfoType>(value))).ToList();
                                                            instanceProperty.SetValue(deserializeObject, result);
                                                        }
                                                        else
                                                        {
                                                            // Unsupported element types are logged, and the
                                                            // property keeps its default.
                                                            PelnetiaLogger.LogTrace(String.Format("List<{0}> is not handled", instancePropertyType.Name));
                                                        }
                                                    }

                                                }
                                                // Stops scanning properties after the first name
                                                // match, whether or not a value was set.
                                                break;
                                            }
                                            catch (Exception ex)
                                            {
                                                PelnetiaLogger.LogError(ex.Message);
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return deserializeObject;
                }
            }
            catch (Exception ex)
            {
                PelnetiaLogger.LogError(ex.Message);
            }

            return null;
        }

        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            return SerializeObject(obj);
        }

        /// <summary>
        /// Fields are added before properties. Two members with the same serialized name make
        /// Dictionary.Add throw ArgumentException, which Serialize does not catch.
        /// </summary>
        private IDictionary<string, object> SerializeObject(object obj)
        {
            IDictionary<string, object> result = new Dictionary<string, object>();
            var type = obj.GetType();

            foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                if (!field.IsDefined(typeof(XmlIgnoreAttribute), true))
                    result.Add(SerializeName(field), SerializeValue(field.GetValue(obj), field));
            }

            foreach (var property in type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty))
            {
                if (!property.IsDefined(typeof(XmlIgnoreAttribute), true))
                {
                    var getMethod = property.GetGetMethod();
                    // The parameter check excludes indexers, which have a getter but need
                    // arguments.
                    if (getMethod != null && getMethod.GetParameters().Length <= 0)
                        result.Add(SerializeName(property), SerializeValue(getMethod.Invoke(obj, null), property));
                }
            }
            return result;
        }

        /// <summary>
        /// Checks XmlElement, then XmlAttribute, then XmlArray; the last of these present decides
        /// the name, and if its name is empty, as with a bare [XmlElement], the CLR member name is
        /// used.
        /// </summary>
        private string SerializeName(System.Reflection.MemberInfo member)
        {
            string serializeName = null;
            if (member.IsDefined(typeof(XmlElementAttribute), true))
            {
                var attributes = member.GetCustomAttributes(typeof(XmlElementAttribute), true);
                if (attributes != null && attributes.Length > 0)
                {
                    XmlElementAttribute attribute = attributes[0] as XmlElementAttribute;
                    serializeName = attribute.ElementName;
                }
            }

            if (member.IsDefined(typeof(XmlAttributeAttribute), true))
            {
                var attributes = member.GetCustomAttributes(typeof(XmlAttributeAttribute), true);
                if (attributes != null && attributes.Length > 0)
                {
                    XmlAttributeAttribute attribute = attributes[0] as XmlAttributeAttribute;
                    serializeName = attribute.AttributeName;
                }
            }
            if (member.IsDefined(typeof(XmlArrayAttribute), true))
            {
                var attributes = member.GetCustomAttributes(typeof(XmlArrayAttribute), true);
                if (attributes != null && attributes.Length > 0)
                {
                    XmlArrayAttribute attribute = attributes[0] as XmlArrayAttribute;
                    serializeName = attribute.ElementName;
                }
            }

            if (string.IsNullOrEmpty(serializeName))
                serializeName = null;

            return serializeName ?? member.Name;
        }

        /// <summary>
        /// Enums become their names; values whose TypeCode is not Object (numbers, strings, bool,
        /// DateTime) pass through; dictionaries pass through unchanged; other collections become
        /// lists; and any other object becomes a nested dictionary through SerializeObject.
        /// </summary>
        private object SerializeValue(object obj, System.Reflection.MemberInfo member)
        {
            if (obj == null)
                return obj;

            if (obj.GetType().IsEnum)
                return obj.ToString();

            if (Type.GetTypeCode(obj.GetType()) != TypeCode.Object)
            {
                return obj;
            }

            if (obj is System.Collections.IDictionary)
                return obj;

            // Inside collections only the TypeCode check applies, so enum items pass through as
            // enum values, not as names.
            if (obj is System.Collections.ICollection)
            {
                IList<object> result = new List<object>();
                object[] attributes = member.GetCustomAttributes(typeof(XmlArrayItemAttribute), true);
                string serializeName = null;

                if (attributes != null && attributes.Length > 0)
                {
                    XmlArrayItemAttribute attribute = attributes[0] as XmlArrayItemAttribute;
                    serializeName = attribute.ElementName;
                }

                // With [XmlArrayItem("lun")], items "a" and "b" become [{"lun":"a"},{"lun":"b"}];
                // without an item name they become ["a","b"].
                if (string.IsNullOrEmpty(serializeName))
                {
                    foreach (var item in (obj as System.Collections.ICollection))
                    {
                        if (Type.GetTypeCode(item.GetType()) != TypeCode.Object)
                            result.Add(item);
                        else
                            result.Add(SerializeObject(item));
                    }
                }
                else
                {
                    foreach (var item in (obj as System.Collections.ICollection))
                    {
                        IDictionary<string, object> dictionary = new Dictionary<string, object>();
                        if (Type.GetTypeCode(item.GetType()) != TypeCode.Object)
                            dictionary.Add(serializeName, item);
                        else
                            dictionary.Add(serializeName, SerializeObject(item));
                        result.Add(dictionary);
                    }
                }
                return result;
            }

            return SerializeObject(obj);
        }

        /// <summary>
        /// Only T is listed, so the serializer calls this converter for T itself; when serializing,
        /// nested members are converted by this class's own recursion.
        /// </summary>
        public override IEnumerable<Type> SupportedTypes
        {
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<Type>(new List<Type>(new Type[] { typeof(T) })); }
        }
    }
}
