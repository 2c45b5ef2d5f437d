// Stand-in for Windows PowerShell (System.Management.Automation): PSObject (a wrapper that
// exposes the wrapped object's public properties by name), its members, and PSCredential.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Security;

namespace System.Management.Automation
{
    public class PSObject
    {
        private readonly object baseObject;
        private PSMemberInfoCollection<PSPropertyInfo> properties;

        public PSObject() : this(null) { }

        /// <summary>
        /// A null object gives a wrapper with a null base object, unlike PowerShell, which throws
        /// ArgumentNullException for null here.
        /// </summary>
        public PSObject(object obj)
        {
            var ps = obj as PSObject;
            baseObject = ps != null ? ps.baseObject : obj;
        }

        internal static PSObject AsPSObject(object obj)
        {
            return obj as PSObject ?? new PSObject(obj);
        }

        public object BaseObject { get { return baseObject; } }
        public object ImmediateBaseObject { get { return baseObject; } }

        public PSMemberInfoCollection<PSPropertyInfo> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = new PSMemberInfoCollection<PSPropertyInfo>();
                    if (baseObject != null)
                    {
                        foreach (PropertyInfo p in baseObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                            if (p.GetIndexParameters().Length == 0 && properties[p.Name] == null)
                                properties.Add(new PSProperty(baseObject, p));
                        // Public fields are copied once, on first access, into note properties, so
                        // later changes to a field are not seen and writes do not reach the
                        // object, unlike PowerShell, which reads and writes the field itself.
                        foreach (FieldInfo f in baseObject.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                            if (properties[f.Name] == null)
                                properties.Add(new PSNoteProperty(f.Name, f.GetValue(baseObject)));
                    }
                }
                return properties;
            }
        }

        public override string ToString()
        {
            return baseObject == null ? string.Empty : baseObject.ToString();
        }
    }

    public abstract class PSMemberInfo
    {
        public string Name { get; protected set; }
        public abstract object Value { get; set; }
    }

    public abstract class PSPropertyInfo : PSMemberInfo { }

    /// <summary>A property read from and written to the wrapped object.</summary>
    internal class PSProperty : PSPropertyInfo
    {
        private readonly object target;
        private readonly PropertyInfo property;

        internal PSProperty(object target, PropertyInfo property)
        {
            this.target = target;
            this.property = property;
            Name = property.Name;
        }

        public override object Value
        {
            get { return property.CanRead ? property.GetValue(target, null) : null; }
            set { property.SetValue(target, value, null); }
        }
    }

    internal class PSNoteProperty : PSPropertyInfo
    {
        private object value;
        internal PSNoteProperty(string name, object value) { Name = name; this.value = value; }
        public override object Value { get { return value; } set { this.value = value; } }
    }

    public class PSMemberInfoCollection<T> : IEnumerable<T> where T : PSMemberInfo
    {
        private readonly List<T> members = new List<T>();

        public T this[string name]
        {
            get { return members.Find(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        internal void Add(T member) { members.Add(member); }

        public IEnumerator<T> GetEnumerator() { return members.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return members.GetEnumerator(); }
    }

    public sealed class PSCredential
    {
        public PSCredential(string userName, SecureString password)
        {
            if (userName == null) throw new ArgumentNullException("userName");
            if (password == null) throw new ArgumentNullException("password");
            UserName = userName;
            Password = password;
        }

        public string UserName { get; private set; }
        public SecureString Password { get; private set; }
    }
}
