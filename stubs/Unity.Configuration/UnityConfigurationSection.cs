// Stand-in for Unity.Configuration's UnityConfigurationSection (namespace Microsoft.Practices.Unity.Configuration):
// reads <unity><container name="..."><register type="..." mapTo="..." name="..."/></container></unity>
// and registers those type mappings in a Unity container.
using System;
using System.Configuration;
using Unity;

namespace Microsoft.Practices.Unity.Configuration
{
    /// <summary>
    /// Type names are resolved only through Type.GetType, so a type outside mscorlib and this
    /// assembly needs its assembly-qualified name; real Unity also resolves aliases and names from
    /// its namespace and assembly elements.
    /// </summary>
    public class UnityConfigurationSection : ConfigurationSection
    {
        [ConfigurationProperty("", IsDefaultCollection = true)]
        [ConfigurationCollection(typeof(ContainerElement), AddItemName = "container")]
        private ContainerElementCollection Containers
        {
            get { return (ContainerElementCollection)this[""]; }
        }

        protected override bool OnDeserializeUnrecognizedAttribute(string name, string value)
        {
            return name == "xmlns";
        }

        public IUnityContainer Configure(IUnityContainer container, string configuredContainerName)
        {
            var element = (ContainerElement)Containers.Get(configuredContainerName);
            if (element == null)
            {
                throw new ArgumentException("The container '" + configuredContainerName + "' is not configured.", "configuredContainerName");
            }
            foreach (RegisterElement register in element.Registrations)
            {
                Type from = Type.GetType(register.TypeName, true);
                Type to = string.IsNullOrEmpty(register.MapToName) ? from : Type.GetType(register.MapToName, true);
                container.RegisterType(from, to, string.IsNullOrEmpty(register.Name) ? null : register.Name);
            }
            return container;
        }

        private class ContainerElementCollection : ConfigurationElementCollection
        {
            protected override string ElementName
            {
                get { return "container"; }
            }

            public override ConfigurationElementCollectionType CollectionType
            {
                get { return ConfigurationElementCollectionType.BasicMap; }
            }

            public ConfigurationElement Get(string name)
            {
                return BaseGet(name ?? string.Empty);
            }

            protected override ConfigurationElement CreateNewElement()
            {
                return new ContainerElement();
            }

            protected override object GetElementKey(ConfigurationElement element)
            {
                return ((ContainerElement)element).Name;
            }
        }

        private class ContainerElement : ConfigurationElement
        {
            [ConfigurationProperty("name", IsKey = true, DefaultValue = "")]
            public string Name
            {
                get { return (string)this["name"]; }
            }

            [ConfigurationProperty("", IsDefaultCollection = true)]
            public RegisterElementCollection Registrations
            {
                get { return (RegisterElementCollection)this[""]; }
            }
        }

        private class RegisterElementCollection : ConfigurationElementCollection
        {
            protected override string ElementName
            {
                get { return "register"; }
            }

            public override ConfigurationElementCollectionType CollectionType
            {
                get { return ConfigurationElementCollectionType.BasicMap; }
            }

            protected override ConfigurationElement CreateNewElement()
            {
                return new RegisterElement();
            }

            protected override object GetElementKey(ConfigurationElement element)
            {
                var register = (RegisterElement)element;
                return register.TypeName + "|" + register.Name;
            }
        }

        private class RegisterElement : ConfigurationElement
        {
            [ConfigurationProperty("type", IsRequired = true)]
            public string TypeName
            {
                get { return (string)this["type"]; }
            }

            [ConfigurationProperty("mapTo")]
            public string MapToName
            {
                get { return (string)this["mapTo"]; }
            }

            [ConfigurationProperty("name", DefaultValue = "")]
            public string Name
            {
                get { return (string)this["name"]; }
            }
        }
    }
}
