namespace SnapMgrHelper
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// Serializer class
    /// </summary>
    public class SmSerializer
    {
        /// <summary>
        /// Serialize full path
        /// </summary>
        /// <typeparam name="T">Class Name</typeparam>
        /// <param name="obj">Generic Class object</param>
        /// <param name="strPath">xml seialized file name [full path]</param>
        public static void Serialize<T>(T obj, string strPath)
        {
            // FileMode.Create overwrites an existing file at strPath.
            try
            {
                // Use the file path as a parameter to the FileStream constructor.
                FileStream fs = new FileStream(strPath, FileMode.Create);

                // Construct a serializer for the highest level object in the hierarchy.
                XmlSerializer serializer = new XmlSerializer(typeof(T));

                // Serialize the data
                serializer.Serialize(fs, obj);

                // Close the file stream.
                fs.Close();
                fs.Dispose();
            }
            catch (Exception ex)
            {
                // XmlSerializer wraps the real cause in an InvalidOperationException, so the inner
                // exception carries the useful detail.
                LogManager.LogEx("Serialization error, InnerException: ", ex.InnerException);
                SmExceptionHandler.ProcessSmError(string.Format("An error occured while serializing object of type: {0}", typeof(T).ToString()), ex);
            }
        }

        /// <summary>
        /// Serialize generic object to string
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="obj">The object that will be serialize</param>
        /// <param name="OmitXmlDeclaration">Omit xml declaration to the xml string</param>
        /// <returns>XML string</returns>
        public static string Serialize<T>(T obj, bool OmitXmlDeclaration = false)
        {
            try
            {
                // Construct a serializer
                XmlSerializer serializer = new XmlSerializer(typeof(T));

                // Create StringWriter instance
                StringWriter sw = new StringWriter();
                string xmlString = string.Empty;

                // Only this branch goes through an XmlWriter, because the settings that drop the
                // declaration are set there.
                if (OmitXmlDeclaration)
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.OmitXmlDeclaration = true;

                    // Create XmlWriter instance with settings
                    XmlWriter xwriter = XmlWriter.Create(sw, settings);

                    serializer.Serialize(xwriter, obj);

                    xmlString = sw.ToString();

                    return xmlString;
                }

                // Serialize the object into txt
                StringWriter txt = new StringWriter();
                // A StringWriter reports UTF-16, so the declaration written here states
                // encoding="utf-16".
                serializer.Serialize(txt, obj);

                xmlString = txt.ToString();

                return xmlString;
            }
            catch (Exception ex)
            {
                LogManager.LogEx("Serialization error, InnerException: ", ex.InnerException);
                SmExceptionHandler.ProcessSmError(string.Format("An error occured while serializing object of type: {0} to string", typeof(T).ToString()), ex);
                // An empty string signals failure to callers.
                return String.Empty;
            }           
        }

        /// <summary>
        /// Serialize object to string.
        /// Using <see cref="DataContractSerializer"/>   
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="obj">The object that will be serialize</param>        
        /// <returns>Serialized string object</returns>
        public static string WriteObject<T>(T obj)
        {
            try
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(T));
                
                System.Text.StringBuilder builder = new System.Text.StringBuilder();                
                XmlWriter xmlwriter = XmlWriter.Create(builder);

                serializer.WriteObject(xmlwriter, obj);

                // Closing the writer flushes its buffered output into the builder; reading the
                // builder before this can return incomplete XML.
                xmlwriter.Close();

                return builder.ToString();
            }
            catch (Exception ex)
            {                
                SmExceptionHandler.ProcessSmError(string.Format("An error occured while writing object of type: {0} to string", typeof(T).ToString()), ex);
                return String.Empty;
            }
        }

        /// <summary>
        /// Serialize object to binary byte array
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="target">The object that will be serialize</param>
        /// <returns>Binary array</returns>
        public static byte[] WriteBinary<T>(T target)
        {
            string objStr = WriteObject(target);
            if (!string.IsNullOrEmpty(objStr))
            {
                // Encoding.Unicode gives two bytes per UTF-16 char, so "<a/>" becomes 8 bytes;
                // ReadBinary must decode with the same encoding.
                var bytes = System.Text.Encoding.Unicode.GetBytes(objStr);
                return bytes;
            }

            // Null means WriteObject failed and returned an empty string.
            return null;
        }

        /// <summary>
        /// Read serialized object to C# object
        /// Using <see cref="DataContractSerializer"/>
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="strObj">The xml serialized string</param>
        /// <returns>C# object</returns>
        public static T ReadObject<T>(string strObj)
        {
            T obj = default(T);
            try
            {
                using (StringReader sr = new StringReader(strObj))
                {
                    XmlTextReader xReader = new XmlTextReader(sr);
                    // A document containing a DTD makes ReadObject throw, which ends in the catch
                    // and returns default(T).
                    xReader.DtdProcessing = DtdProcessing.Prohibit;
                    xReader.XmlResolver = null;

                    DataContractSerializer ser = new DataContractSerializer(typeof(T));
                    // With verifyObjectName true, the root element must match T's data contract
                    // name and namespace, otherwise this throws.
                    obj = (T)ser.ReadObject(xReader, true);

                    xReader.Close();
                }
            }
            catch (Exception ex)
            {
                SmExceptionHandler.ProcessSmError(string.Format("An error occured while reading object of type: {0}", typeof(T).ToString()), ex);
            }

            return obj;
        }

        /// <summary>
        /// Read serialized object from byte array to C# object
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="target">Target byte array</param>
        /// <returns>C# object</returns>
        public static T ReadBinary<T>(byte[] target) where T : new()
        {
            // An empty array decodes to an empty string and yields default(T) without calling
            // ReadObject.
            string barrStr = System.Text.Encoding.Unicode.GetString(target);
            if (!string.IsNullOrEmpty(barrStr))
            {
                return ReadObject<T>(barrStr);
            }

            return default(T);
        }

        /// <summary>
        /// Deserliaze xml file to object
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="strPath">xml seialized file name [full path]</param>
        /// <returns>C# object</returns>
        public static T DeSerialize<T>(string strPath)
        {
            try
            {
                // Open the file and read values from it.
                FileStream fs = new FileStream(strPath, FileMode.Open, FileAccess.Read);
                XmlSerializer serializer = new XmlSerializer(typeof(T));

                T obj = (T)serializer.Deserialize(fs);
                fs.Close();
                fs.Dispose();

                return obj;
            }
            catch (Exception ex)
            {
                LogManager.LogEx("DeSerialization error, InnerException: ", ex.InnerException);
                SmExceptionHandler.ProcessSmError(string.Format("An error occured while de-serializing object of type: {0}", typeof(T).ToString()), ex);
                // On failure the result is default(T), which is null for reference types.
                return default(T);
            }
        }

        /// <summary>
        /// Deserliaze xml STRING to object
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="strXml">Xml object</param>
        /// <returns>C# object</returns>
        public static T DeSerializeStr<T>(string strXml)
        {
            try
            {
                // Construct a serializer
                XmlSerializer serializer = new XmlSerializer(typeof(T));
     
                T obj;
                // The reader is disposed even when Deserialize throws.
                using (System.IO.TextReader reader = new System.IO.StringReader(strXml))
                {
                    obj = (T)serializer.Deserialize(reader);
                }

                return obj;
            }
            catch (Exception ex)
            {
                LogManager.LogEx("DeSerialization error, InnerException: ", ex.InnerException);
                SmExceptionHandler.ProcessSmError(string.Format("An error occured while de-serializing object of type: {0}", typeof(T).ToString()), ex);
                return default(T);
            }
        }

        /// <summary>
        /// Serialize object to string.        
        /// Using <see cref="BinaryFormatter"/>   
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="obj">The object that will be serialize</param>        
        /// <returns>Serialized string object</returns>
        public static string SerializeBinary<T>(T obj)
        {
            try
            {
                var formatter = new BinaryFormatter();
                // The object is serialized fully into this stream first; its bytes are then
                // gzip-compressed and base64-encoded, which is the format DeSerializeBinary
                // expects.
                var ms = new MemoryStream();

                // Serializes the object                
                formatter.Serialize(ms, obj);

                string base64String = string.Empty;

                using (MemoryStream memoryStreamVar = new MemoryStream())
                {
                    using (GZipStream gZipVar = new GZipStream(memoryStreamVar, CompressionMode.Compress))
                    {
                        gZipVar.Write(ms.ToArray(), 0, (int)ms.Length);
                        // Closing the gzip stream writes its final block and footer, so the array
                        // must be taken only after this; MemoryStream.ToArray still works once the
                        // stream is closed.
                        gZipVar.Close();
                        base64String = Convert.ToBase64String(memoryStreamVar.ToArray());
                    }
                }
                return base64String;
            }
            catch (Exception ex)
            {
                LogManager.LogEx("Binary serialization error, InnerException: ", ex.InnerException);
                SmExceptionHandler.ProcessSmError(string.Format("An error occured during binary serialization of object of type: {0}", typeof(T).ToString()), ex);
                return String.Empty;
            }
        }

        /// <summary>
        /// Deserliaze Binary serialized STRING to object
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="strObj">Binary serialized string object</param>
        /// <returns>C# object</returns>
        public static T DeSerializeBinary<T>(string strObj)
        {
            // Reverses SerializeBinary: base64 decode, gunzip, then BinaryFormatter. A plain
            // BinaryFormatter payload without gzip fails here.
            var formatter = new BinaryFormatter();
            T obj = default(T);
            try
            {
                // Input that is not valid base64 throws FormatException, which ends in the catch
                // and returns default(T).
                byte[] data = Convert.FromBase64String(strObj);

                var objMemoryStream = new MemoryStream();
                using (var compressedStream = new MemoryStream(data))
                {
                    using (var gzip = new GZipStream(compressedStream, CompressionMode.Decompress))
                    {
                        const int size = 4096; 
                        var buffer = new byte[size];
                        int readedLen = 0;
                        do
                        {
                            // Read returns 0 only at the end of the stream, so the loop copies
                            // every chunk of up to 4096 bytes until then.
                            readedLen = gzip.Read(buffer, 0, size);
                            if (readedLen > 0)
                            {
                                objMemoryStream.Write(buffer, 0, readedLen);
                            }
                        } while (readedLen > 0);

                        // Writing left the position at the end, so it is rewound or Deserialize
                        // would find no data.
                        objMemoryStream.Position = 0;
                        obj = (T)formatter.Deserialize(objMemoryStream);
                        return obj;
                    }
                }                
            }
            catch (Exception ex)
            {
                LogManager.LogEx("Binary DeSerialization error, InnerException: ", ex.InnerException);
                SmExceptionHandler.ProcessSmError(string.Format("An error occured during binary de-serialization object of type: {0}", typeof(T).ToString()), ex);
                return default(T);
            }      
        }

        /// <summary>
        /// Raw BinaryFormatter bytes with no compression or base64, so the only counterpart is
        /// DeserializeBinaryFromByteArr. Returns null on failure after logging.
        /// </summary>
        public static byte[] SerializeBinaryToByteArr(object data)
        {
            try
            {
                var formatter = new BinaryFormatter();
                var ms = new MemoryStream();

                // Serializes the object                
                formatter.Serialize(ms, data);
                return ms.ToArray();
            }
            catch(Exception ex)
            {                
                LogManager.LogEx(ex);
            }

            return null;
        }

        /// <summary>
        /// Returns null on failure, which callers cannot tell apart from a serialized null.
        /// </summary>
        public static object DeserializeBinaryFromByteArr(byte[] data)
        {
            try
            {
                var ms = new MemoryStream(data);

                var formatter = new BinaryFormatter();
                return formatter.Deserialize(ms);
            }
            catch (Exception ex)
            {
                LogManager.LogEx(ex);
            }

            return null;
        }
    }

    #region OperatingSystemVersion
    /// <summary>
    /// Fields are laid out sequentially in declaration order, so reordering or retyping any field
    /// changes the unmanaged layout.
    /// </summary>
    internal struct OSVERSIONINFO
    {
        public uint dwOSVersionInfoSize;
        public uint dwMajorVersion;
        public uint dwMinorVersion;
        public uint dwBuildNumber;
        public uint dwPlatformId;
        /// <summary>
        /// Marshalled as an inline buffer of 128 characters; longer text does not fit the buffer.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 128)]
        public string szCSDVersion;
        public Int16 wServicePackMajor;
        public Int16 wServicePackMinor;
        public Int16 wSuiteMask;
        public Byte wProductType;
        public byte wReserved;
    } 
    #endregion
}
