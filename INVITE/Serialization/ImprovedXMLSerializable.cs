/*
 * Gives any class that derives from ImprovedXMLSerializable XML reading and writing of its fields
 * through IXmlSerializable, with the fields found by reflection rather than listed by hand.
 * WriteXml and ReadXml fetch a SerializationHelper for the runtime type, built once and cached in
 * m_helpers, which maps each chosen field to an element name and back. getSerializationType sorts
 * each field: primitives, enums and strings are written as text, arrays and generic collections as
 * one child element per item, and other types through an XmlSerializer cached per type in
 * s_objectSerializers. Reading looks fields up by the names the helper produced, and an element
 * with no matching field makes the read fail.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Linq;

namespace INVITE.Serialization
{
	[System.Serializable]	
	public class ImprovedXMLSerializable : IXmlSerializable
	{
		/// <summary>
		/// Result of getSerializationType; Invalid and Unsupported make the helper constructor
		/// throw, and writeField writes nothing inside the element for them.
		/// </summary>
		private enum SerializationType : byte
		{
			Invalid,
			Unsupported,
			Object,
			Primitive,
			Collection
		}
		
		
		class SerializationHelper
		{
			/// <summary>
			/// Maps each field to its element name for Write; the reverse map serves Read and also
			/// detects name clashes while the maps are built.
			/// </summary>
			private Dictionary<FieldInfo,string> m_serializationMap;
			private Dictionary<string,FieldInfo> m_deserializationMap;
			
			/// <summary>
			/// Shared by all helpers and keyed by a collection's element type or an object field's
			/// declared type; it is filled only in the constructor, so the write and read methods
			/// assume the entry exists.
			/// </summary>
			private static Dictionary<Type, XmlSerializer> s_objectSerializers = new Dictionary<Type, XmlSerializer>();
			
			/// <summary>
			/// Arrays give their element type; any other collection is taken to be generic and its
			/// first type argument is used, e.g. List&lt;int&gt; gives int.
			/// </summary>
			private static Type getCollectionElementType( Type collectionType )
			{
				if ( collectionType.IsArray )
					return collectionType.GetElementType();
				else
					return collectionType.GetGenericArguments()[0];
			}
			
			public SerializationHelper( Type type )
			{
				this.m_serializationMap = new Dictionary<FieldInfo, string>();
				this.m_deserializationMap = new Dictionary<string, FieldInfo>();
				// if type is mark as serializable, then we serialize all its serializable fields, its base classes' included, either because they are public or because they are marked as serializable.
				//Assign fields
				IEnumerable<FieldInfo> serializableFields = Enumerable.Empty<FieldInfo>();
				// GetFields on the derived type alone does not return private fields declared in
				// base classes, so each level of the hierarchy is queried with DeclaredOnly.
				for ( Type declaringType = type; declaringType != null; declaringType = declaringType.BaseType )
					serializableFields = serializableFields.Concat( declaringType.GetFields( flags | BindingFlags.DeclaredOnly ) );
				serializableFields = serializableFields.Where( (FieldInfo f) => !f.IsNotSerialized );
				
				// Backing fields of public auto properties are private and carry no attribute, so
				// they are picked out by a name containing <PropertyName> and added to the kept
				// fields.
				PropertyInfo[] myProp = type.GetProperties( BindingFlags.Public | BindingFlags.Instance );
				var unwantedBackingFields = serializableFields.Where(
				                              (FieldInfo f) =>
											myProp.Any( (PropertyInfo p) =>
				                               f.Name.Contains( '<' + p.Name + '>' ) ) );
				//Keep public or marked as serializable.
				var wantedFields = serializableFields.Where( (FieldInfo f) =>
				                                             f.IsPublic
				                                             || f.GetCustomAttributes( typeof( SerializeFieldAttribute ), true ).Length > 0 );
				
				//Assemble list
				serializableFields = wantedFields.Union( unwantedBackingFields );
				
				foreach ( FieldInfo field in serializableFields )
				{
					var fieldType = field.FieldType;
					
					// Any kept field whose type lacks the serializable flag makes the constructor
					// throw, so a bad field is reported on the type's first use rather than
					// partway through a write.
					if ( !fieldType.IsSerializable )
						throw new Exception( "Can't serialize field " + field.Name + " because its type is non serializable." );
					
					Type elemtType = null;
					
					switch ( getSerializationType( fieldType ) )
					{
					case SerializationType.Invalid:
						throw new Exception( "Can't serialize field " + field.Name + " because it's not a generic collection." );
					case SerializationType.Unsupported:
						throw new Exception( fieldType.FullName + " are currently unsupported by ImprovedXMLSerializable." );
					case SerializationType.Collection:
						elemtType = getCollectionElementType( fieldType );
						break;
					case SerializationType.Object:
						elemtType = fieldType;
						break;
					case SerializationType.Primitive:
						break;
					}
					
					// At most one XmlSerializer is built per type, because building one is costly;
					// primitive fields need none.
					if ( elemtType != null && !s_objectSerializers.ContainsKey( elemtType ) )
					{
						XmlSerializer xml = new XmlSerializer ( elemtType );
						s_objectSerializers[elemtType] = xml;
					}
					
					string name = getValidName( field.Name );
					// A field whose short name is already taken keeps its whole name, so that two
					// fields never share an element.
					if ( this.m_deserializationMap.ContainsKey( name ) )
						name = XmlConvert.EncodeLocalName( field.Name );
					
					this.m_serializationMap[field] = name;
					this.m_deserializationMap[name] = field;
				}
			}
			
			public void Write( XmlWriter writer, object value )
			{
				object f_value;
				foreach ( var kv in this.m_serializationMap )
				{
					f_value = kv.Key.GetValue( value );
					
					if ( f_value != null )
					{
						// A null field is left out entirely, so on read that field keeps whatever
						// value the object already had.
						writer.WriteStartElement( kv.Value );
						writeField( writer, f_value, kv.Key.FieldType );
						writer.WriteEndElement();
					}
				}
			}
			
			private static void writeField( XmlWriter writer, object value, Type fieldType )
			{
				var valueType = value.GetType();
				// Dispatch goes by the value's runtime type, while the object case below looks up
				// its serializer by the declared field type.
				switch ( getSerializationType( valueType ) )
				{
				case SerializationType.Invalid:
					return;
				case SerializationType.Unsupported:
					return;
				case SerializationType.Primitive:
					// Enums are written by name, which matches the Enum.Parse used on read; numbers
					// in the invariant culture, and floating point ones in their round-trip form.
					writer.WriteValue( value is float || value is double ? ( (IFormattable)value ).ToString( "R", CultureInfo.InvariantCulture ) : Convert.ToString( value, CultureInfo.InvariantCulture ) );
					return;
				case SerializationType.Collection:
					writeCollection( writer, value );
					return;
				case SerializationType.Object:
					// The serializer of the declared type is the one built for the field, and the
					// one that reads it back.
					var objectSerializer = s_objectSerializers[fieldType];
					objectSerializer.Serialize( writer, value, default_xml_namespace );
					return;
				}
			}
			
			private static void writeCollection( XmlWriter writer, object obj )
			{
				var collectionType = obj.GetType();
				var elementType = getCollectionElementType( collectionType );
				
				// Keyed by the element type of the runtime collection, which the constructor
				// registered from the declared type; e.g. a List<Item> field uses the Item
				// serializer.
				var objectSerializer = s_objectSerializers[elementType];
				
				var enumObj = obj as IEnumerable;
				
				var enumerator = enumObj.GetEnumerator();
				
				while ( enumerator.MoveNext() )
				{
					var elem = enumerator.Current;
					if ( elem == null )
					{
						// A null item becomes an empty <null> element so that item count and order
						// survive; readCollection turns it back into null.
						writer.WriteElementString( "null", "" );
					}
					else
					{
						objectSerializer.Serialize( writer, elem,default_xml_namespace );
					}
				}
			}
			
			/// <summary>
			/// Reads the element the parent reader stands on and leaves the parent past its end;
			/// every start element inside must name a mapped field or the read fails.
			/// </summary>
			public void Read( XmlReader parent, object obj )
			{
				// Working on a subtree keeps the loop from reading past this object's end element;
				// each readField call consumes a whole field element, so nested elements never
				// reach the name check.
				var reader = parent.ReadSubtree();
				reader.MoveToContent();
				while ( reader.Read() )
				{
					if ( !reader.IsStartElement() )
						continue;
					
					if ( !this.m_deserializationMap.ContainsKey( reader.Name ) )
						throw new Exception( "No field by the name <" + reader.Name + "> exists in the structure." );
					
					
					var fieldInfo = this.m_deserializationMap[reader.Name];
					readField( reader, fieldInfo, obj );
				}
				
				reader.Close();
				// Closing the subtree leaves the parent on this object's end element, and this
				// Read steps past it as ReadXml callers expect.
				parent.Read();
			}
			
			private static void readField( XmlReader reader, FieldInfo fieldInfo, object obj )
			{
				// Closing this subtree at the end moves the caller's reader to this field's end
				// element, however much was read inside.
				reader = reader.ReadSubtree();
				reader.MoveToContent();
				
				var fieldType = fieldInfo.FieldType;
				
				switch ( getSerializationType( fieldType ) )
				{
				case SerializationType.Primitive:
					// Moves onto the text node, whose Value is the field's text; e.g. "42" for an
					// int field, which ChangeType turns back into 42.
					reader.Read();
					object value = reader.Value;
					// A nullable field holding a value is read as its underlying type.
					var valueType = Nullable.GetUnderlyingType( fieldType ) ?? fieldType;
					
					if ( valueType.IsEnum )
					{
						value = Enum.Parse( valueType, value as string );
					}
					else if ( !valueType.IsAssignableFrom( typeof(string) ) )
					{
						value = Convert.ChangeType( value, valueType, CultureInfo.InvariantCulture );
					}
					
					fieldInfo.SetValue( obj, value );
					break;
					
				case SerializationType.Collection:
					var collection = readCollection( reader, fieldType, getCollectionElementType( fieldType ) );
					fieldInfo.SetValue( obj, collection );
					break;
				case SerializationType.Object:
					// Steps from the field element onto its child, either the root element the
					// XmlSerializer wrote or a <null> element, matched without regard to case.
					reader.Read();
					reader.MoveToContent();
					
					object objVal;
					if ( reader.LocalName.ToLower() == "null" )
					{
						objVal = null;
					}
					else
					{
						var serializer = s_objectSerializers[fieldType];
						objVal = serializer.Deserialize( reader );
					}
					fieldInfo.SetValue( obj, objVal );
					break;
				}
				
				reader.Close();
			}
			
			private static object readCollection( XmlReader reader, Type collectionType, Type elementType )
			{
				reader = reader.ReadSubtree();
				reader.MoveToContent();
				
				// Items are first gathered in a List of the element type, because an array's
				// length is not known until the last item is read.
				var list = Activator.CreateInstance( typeof(List<>).MakeGenericType(elementType) ) as IList;
				
				var elementSerializer = s_objectSerializers[elementType];
				
				while ( reader.Read() )
				{
					if ( !reader.IsStartElement() )
						continue;
					
					object element;
					if ( reader.LocalName.ToLower() == "null" )
					{
						element = null;
					}
					else
					{
						// Each item is read through its own subtree so that the serializer cannot
						// consume its siblings, and closing it leaves the reader on that item's
						// end.
						var elementReader = reader.ReadSubtree();
						element = elementSerializer.Deserialize( elementReader );
						elementReader.Close();
					}
					list.Add( element );
				}
				
				reader.Close();
				
				if ( collectionType.IsArray )
				{
					// e.g. an int[] field with three items gets a new int[3] filled from the list.
					var array = Activator.CreateInstance( collectionType, list.Count ) as Array;
					list.CopyTo( array, 0 );
					return array;
				}
				// Other collection types are built by a constructor that takes the filled list, as
				// List<T> and HashSet<T> have; a type without one fails here.
				return Activator.CreateInstance( collectionType, list );
			}
		}
		
		/// <summary>
		/// Takes the part after a one-character prefix and underscores, or the name inside angle
		/// brackets; e.g. m_health yields health, and &lt;Speed&gt;k__BackingField yields Speed.
		/// </summary>
		static readonly Regex nameFormater = new Regex("^((\\w_+)?(?<name>\\w+))|(<(?<name>\\w+)>.*)$");
		/// <summary>
		/// An empty prefix bound to the empty namespace stops XmlSerializer from adding its xsi and
		/// xsd namespace declarations to each object it writes.
		/// </summary>
		static readonly XmlSerializerNamespaces default_xml_namespace = new XmlSerializerNamespaces( new[]{ new XmlQualifiedName( "", "" ) });
		static readonly Type enumerableType = typeof(IEnumerable);
		static readonly Type ignoreCollectionType = typeof(IDictionary);
		
		static string getValidName( string name )
		{
			string valid_name;
			var match = nameFormater.Match( name );
			if ( match.Success )
			{
				valid_name = match.Groups["name"].Value;
			}
			else
			{
				valid_name = name;
			}
			
			// Capitalises the first letter, so both m_health and health end as Health, which is
			// how two fields can clash on one name.
			valid_name = char.ToUpper( valid_name[0] ) +  valid_name.Substring( 1 );
			
			return valid_name;
		}
		
		static SerializationType getSerializationType( Type type )
		{
			// A nullable value type is handled as its underlying type.
			type = Nullable.GetUnderlyingType( type ) ?? type;
			// IsAssignableFrom(typeof(string)) covers string itself and any type that string
			// derives from or implements.
			if ( type.IsPrimitive || type.IsEnum || type.IsAssignableFrom( typeof(string) ) )
			{
				return SerializationType.Primitive;
			}
			else if ( enumerableType.IsAssignableFrom( type ) )
			{
				// Non-generic collections such as ArrayList give no element type, so they are
				// Invalid; dictionaries are generic but are still Unsupported.
				if ( !type.IsArray && !type.IsGenericType )
					return SerializationType.Invalid;
				
				if ( ignoreCollectionType.IsAssignableFrom( type ) )
					return SerializationType.Unsupported;
				
				return SerializationType.Collection;
			}
			
			return SerializationType.Object;
		}
		
		static Dictionary<Type, SerializationHelper> m_helpers = new Dictionary<Type, SerializationHelper>();
		
		/// <summary>
		/// Helpers are built lazily on the first read or write of a type and are kept for the rest
		/// of the program's run.
		/// </summary>
		static SerializationHelper getHelper( Type classType )
		{
			if ( !m_helpers.ContainsKey( classType ) )
			{
				m_helpers[classType] = new SerializationHelper( classType );
			}
			
			return m_helpers[classType];
		}
		
		/// <summary>
		/// Instance fields of every visibility; the helper constructor adds DeclaredOnly at each
		/// class level.
		/// </summary>
		const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		
		// xml
		public XmlSchema GetSchema()
		{
			return null;
		}
		
		public void ReadXml( XmlReader reader )
		{
			// GetType gives the derived class, so each subclass gets its own helper and its own
			// set of fields.
			var helper = getHelper( GetType() );
			
			helper.Read( reader, this );
		}
		
		public void WriteXml( XmlWriter writer )
		{
			var helper = getHelper( GetType() );
			
			helper.Write( writer, this );
		}
	}
}
