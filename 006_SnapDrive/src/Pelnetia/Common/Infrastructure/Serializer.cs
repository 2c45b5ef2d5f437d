using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using SMCoreContracts;
using SnapDrive.Pelnetia.Common.Logging;
using SnapDrive.Resources;
using System.Management.Instrumentation;
using SM = System.Management;
using System.Management.Automation.Runspaces;
using System.Resources;

namespace SnapDrive.Pelnetia.Common.Infrastructure
{
	/// <summary>
	/// This class provides the facilities to serialize objects' public data into xml,
	/// and de-serialize the same from Xml to object
	/// </summary>
	public class Serializer
	{
		private static readonly Dictionary<string, XmlSerializer> extraTypeSerializers = new Dictionary<string, XmlSerializer>();
		private static readonly object extraTypeSerializersLock = new object();

		/// <summary>
		/// Returns a shared serializer for the type and extra types, creating it once per distinct set.
		/// </summary>
		private static XmlSerializer GetExtraTypeSerializer( Type type, List<Type> types )
		{
			string key = type.AssemblyQualifiedName;
			foreach ( Type t in types )
				key += "|" + t.AssemblyQualifiedName;
			lock ( extraTypeSerializersLock )
			{
				XmlSerializer serializer;
				if ( !extraTypeSerializers.TryGetValue( key, out serializer ) )
				{
					serializer = new XmlSerializer( type, types.ToArray() );
					extraTypeSerializers[key] = serializer;
				}
				return serializer;
			}
		}

		/// <summary>
		/// Unlike the other overloads, this one logs a failure and returns an empty string instead
		/// of throwing.
		/// </summary>
		public static string Serialize<T>( T obj, bool OmitXmlDeclaration = false )
		{
			#region Serialize

			try
			{
				XmlSerializer serializer = new XmlSerializer( typeof( T ) );
				StringWriter strWriter = new StringWriter();
				string result = string.Empty;

				// Need to boxout the xml declaration as this causes an error in the powershell output if it's not there twice.
				if ( OmitXmlDeclaration )
				{
					// With the declaration omitted, the output starts directly at the root
					// element.
					XmlWriterSettings settings = new XmlWriterSettings();
					settings.OmitXmlDeclaration = true;
					using ( XmlWriter writer = XmlWriter.Create( strWriter, settings ) )
					{
						serializer.Serialize( writer, obj );
						result = strWriter.ToString();
						return result;
					}
				}
				else
				{
					// Writing through a StringWriter makes the XML declaration name UTF-16 as the
					// encoding.
					using ( StringWriter sw = new StringWriter() )
					{
						serializer.Serialize( sw, obj );
						result = sw.ToString();
						return result;
					}
				}
			}
			catch ( Exception e )
			{
				PelnetiaException ex = new PelnetiaException( string.Format( SnapDrive.Resources.SDResources.XMLSERIA_ANERROROCC_334, typeof( T ).ToString() ), e );

				PelnetiaLogger.LogError( ex );
				return string.Empty;
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
			#endregion
		}

		/// <summary>
		/// This method accepts a object and then serializes it into xml format
		/// </summary>
		/// <param name="obj"></param>
		/// <exception cref="PelnetiaException"></exception>
		public static void Serialize<T>( T obj, string strPath )
		{
			try
			{
				PelnetiaLogger.LogBeginFunction();
				// The file overload wraps its own failure in PelnetiaException, and this catch wraps it
				// again, so the original error sits two levels down.
				Serializer.Serialize<T>( obj, strPath, null );
			}
			catch ( Exception e )
			{
				PelnetiaException ex = new PelnetiaException( string.Format( SnapDrive.Resources.SDResources.XMLSERIA_ANERROROCC_334, typeof( T ).ToString() ), e );

				PelnetiaLogger.LogError( ex );
				throw ex;
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
		}

		/// <summary>
		/// This method accepts a object and then serializes it into xml format
		/// </summary>
		/// <param name="obj"></param>
		/// <exception cref="PelnetiaException"></exception>
		public static void Serialize<T>( T obj, string strPath, List<Type> types )
		{
			try
			{
				PelnetiaLogger.LogBeginFunction();
				// FileMode.Create truncates an existing file, so a failure part-way leaves it
				// overwritten, empty or partly written.
				using ( FileStream fileStream = new FileStream( strPath, FileMode.Create ) )
				{
					XmlSerializer serializer = null;
					// A null or empty list means a plain serializer. Extra types are needed when
					// derived types appear where a base type is declared.
					if ( types == null || types.Count <= 0 )
						serializer = new XmlSerializer( typeof( T ) );      // with run the serializer with no extra types set.
					else
						serializer = new XmlSerializer( typeof( T ), types.ToArray() );       // run the serializer with extra types set.

					serializer.Serialize( fileStream, obj );
				}

			}
			catch ( Exception e )
			{
				PelnetiaException ex = new PelnetiaException( string.Format( SnapDrive.Resources.SDResources.XMLSERIA_ANERROROCC_334, typeof( T ).ToString() ), e );

				PelnetiaLogger.LogError( ex );
				throw ex;
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
		}

		/// <summary>
		/// This method accepts a object and then serializes it into xml format
		/// </summary>
		/// <param name="obj"></param>
		/// <exception cref="PelnetiaException"></exception>
		public static string Serialize<T>( T obj )
		{
			#region serialize

			try
			{
				PelnetiaLogger.LogBeginFunction();
				XmlSerializer serializer = new XmlSerializer( typeof( T ) );

				using ( StringWriter sw = new StringWriter() )
				{
					serializer.Serialize( sw, obj );
					string result = sw.ToString();
					return result;
				}
			}
			catch ( Exception e )
			{
				PelnetiaException ex = new PelnetiaException( string.Format( SnapDrive.Resources.SDResources.XMLSERIA_ANERROROCC_334, typeof( T ).ToString() ), e );

				PelnetiaLogger.LogError( ex );
				throw ex;
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
			#endregion
		}

		/// <summary>
		/// This method constructs an object from xml file
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="strPath"></param>
		/// <returns></returns>
		/// <exception cref="PelnetiaException"></exception>
		public static T DeSerialize<T>( string strPath )
		{
			try
			{
				PelnetiaLogger.LogBeginFunction();
				// Failures are wrapped twice here, as in the file Serialize overload.
				return Serializer.DeSerialize<T>( strPath, null );
			}
			catch ( Exception e )
			{
				PelnetiaException ex = new PelnetiaException( string.Format( SnapDrive.Resources.SDResources.XMLSERIA_ANERROROCC_335, typeof( T ).ToString() ), e );

				PelnetiaLogger.LogError( ex );
				throw ex;
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
		}

		/// <summary>
		/// This method constructs an object from xml file
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="strPath"></param>
		/// <returns></returns>
		/// <exception cref="PelnetiaException"></exception>
		public static T DeSerialize<T>( string strPath, List<Type> types )
		{
			try
			{
				PelnetiaLogger.LogBeginFunction();
				// The file must already exist. A missing file throws on open, and the error is
				// rethrown as PelnetiaException.
				using ( FileStream fileStream = new FileStream( strPath, FileMode.Open, FileAccess.Read ) )
				{
					XmlSerializer serializer = null;
					if ( types == null || types.Count <= 0 )
						serializer = new XmlSerializer( typeof( T ) );      // with run the serializer with no extra types set.
					else
						serializer = new XmlSerializer( typeof( T ), types.ToArray() );       // run the serializer with extra types set.

					T deserlizedobj = ( T ) serializer.Deserialize( fileStream );
					return deserlizedobj;
				}
			}
			catch ( Exception e )
			{
				PelnetiaException ex = new PelnetiaException( string.Format( SnapDrive.Resources.SDResources.XMLSERIA_ANERROROCC_335, typeof( T ).ToString() ), e );

				PelnetiaLogger.LogError( ex );
				throw ex;
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
		}

		/// <summary>
		/// This method constructs an object from xml string
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="strXml"></param>
		/// <returns></returns>
		/// <exception cref="PelnetiaException"></exception>
		public static T DeSerializeStr<T>( string strXml )
		{
			try
			{
				PelnetiaLogger.LogBeginFunction();
				XmlSerializer serializer = new XmlSerializer( typeof( T ) );
				T res;
				// A null strXml makes StringReader throw, and the error surfaces as PelnetiaException.
				using ( TextReader tr = new StringReader( strXml ) )
				{
					res = ( T ) serializer.Deserialize( tr );
				}
				return res;
			}
			catch ( Exception e )
			{
				PelnetiaException ex = new PelnetiaException( string.Format( SnapDrive.Resources.SDResources.XMLSERIA_ANERROROCC_335, typeof( T ).ToString() ), e );

				PelnetiaLogger.LogError( ex );
				throw ex;
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
		}

		/// <summary>
		/// This method accepts a object and then serializes it to xml
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="strPath"></param>
		public static void SerializeWithDC<T>( T obj, string strPath )
		{
			try
			{
				PelnetiaLogger.LogBeginFunction();
				using ( FileStream fileStream = new FileStream( strPath, FileMode.Create ) )
				{
					// This writes DataContract XML, a different format from XmlSerializer output,
					// so these files are read back with DeSerializeWithDC.
					DataContractSerializer serializer = new DataContractSerializer( typeof( T ) );
					serializer.WriteObject( fileStream, obj );
				}
			}
			catch ( Exception e )
			{
				PelnetiaException ex = new PelnetiaException( string.Format( SnapDrive.Resources.SDResources.XMLSERIA_ANERROROCC_336, typeof( T ).ToString() ), e );
				PelnetiaLogger.LogError( ex );
				throw ex;
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
		}

		/// <summary>
		/// This method constructs an object from xml file
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="strPath"></param>
		/// <returns></returns>
		/// <exception cref="PelnetiaException"></exception>
		public static T DeSerializeWithDC<T>( string strPath )
		{
			try
			{
				PelnetiaLogger.LogBeginFunction();
				// OpenOrCreate creates an empty file for a missing path. Reading it then fails,
				// and that surfaces as PelnetiaException.
				using ( FileStream fileStream = new FileStream( strPath, FileMode.OpenOrCreate ) )
				{
					DataContractSerializer serializer = new DataContractSerializer( typeof( T ) );
					return ( T ) serializer.ReadObject( fileStream );
				}
			}
			catch ( Exception e )
			{
				PelnetiaException ex = new PelnetiaException( string.Format( SnapDrive.Resources.SDResources.XMLSERIA_ANERROROCC_337, typeof( T ).ToString() ), e );
				PelnetiaLogger.LogError( ex );
				throw ex;
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
		}

		/// <summary>
		/// This method accepts a object and then serializes it into xml format
		/// </summary>
		/// <param name="obj"></param>
		/// <exception cref="PelnetiaException"></exception>
		public static string Serialize<T>( T obj, List<Type> types )
		{
			#region serialize
			try
			{
				PelnetiaLogger.LogBeginFunction();

				XmlSerializer serializer = null;
				// The same rule on extra types applies as for the file overload.
				if ( types == null || types.Count <= 0 )
					serializer = new XmlSerializer( typeof( T ) );      // with run the serializer with no extra types set.
				else
				{
					PelnetiaLogger.LogTrace( "serializer with additional types..", null );
					serializer = GetExtraTypeSerializer( typeof( T ), types );     //run the serializer with extra types set.
				}

				using ( StringWriter sw = new StringWriter() )
				{
					serializer.Serialize( sw, obj );
					string result = sw.ToString();
					return result;
				}
			}
			catch ( Exception e )
			{
				PelnetiaException ex = new PelnetiaException( string.Format( SnapDrive.Resources.SDResources.XMLSERIA_ANERROROCC_334, typeof( T ).ToString() ), e );

				PelnetiaLogger.LogError( ex );
				throw ex;
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
			#endregion
		}

		/// <summary>
		/// This method constructs an object from xml string
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="strXml"></param>
		/// <returns></returns>
		/// <exception cref="PelnetiaException"></exception>
		public static T DeSerializeStr<T>( string strXml, List<Type> types )
		{
			try
			{
				PelnetiaLogger.LogBeginFunction();
				XmlSerializer serializer = null;
				// A null or empty list uses a plain serializer. Input must name only T or the
				// listed types.
				if ( types == null || types.Count <= 0 )
					serializer = new XmlSerializer( typeof( T ) );
				else
				{
					PelnetiaLogger.LogTrace( "serializer with additional types..", null );
					serializer = GetExtraTypeSerializer( typeof( T ), types );     //run the serializer with extra types set.
				}

				T res;

				using ( TextReader tr = new StringReader( strXml ) )
				{
					res = ( T ) serializer.Deserialize( tr );
				}
				return res;
			}
			catch ( Exception e )
			{
				PelnetiaException ex = new PelnetiaException( string.Format( SnapDrive.Resources.SDResources.XMLSERIA_ANERROROCC_335, typeof( T ).ToString() ), e );

				PelnetiaLogger.LogError( ex );
				throw ex;
			}
			finally
			{
				PelnetiaLogger.LogEndFunction();
			}
		}

		/// <summary>
		/// Replaces characters in text that are illegal for XML with legal escape sequences.
		/// </summary>
		/// <param name="unescaped">The string to escape.</param>
		/// <returns>The escaped string.</returns>
		public static string XmlEscape( string unescaped )
		{
			// Assigning InnerText and reading InnerXml escapes &, < and > as element text does.
			// Null or empty input returns an empty string, and any failure logs and returns the
			// input unchanged.
			try
			{
				if ( string.IsNullOrEmpty( unescaped ) ) return string.Empty;
				XmlDocument doc = new XmlDocument();
				XmlElement node = doc.CreateElement( "root" );
				node.InnerText = unescaped;
				return node.InnerXml;
			}
			catch ( Exception e )
			{
				PelnetiaLogger.LogError( "Error in XmlEscape ", e );
				return unescaped;
			}
			catch
			{
				PelnetiaLogger.LogError( "Unknown Error in XmlEscape" );
				return unescaped;
			}
		}
	}
}
