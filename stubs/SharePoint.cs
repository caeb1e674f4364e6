// Stand-in for the SharePoint server object model: an in-memory web with what LookupFixer calls and
// what a host needs to set a web up.
namespace Microsoft.SharePoint
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    public class SPContext
    {
        /// <summary>
        /// Settable here so a host can assign it; in SharePoint it is read-only and taken from the
        /// current HTTP request.
        /// </summary>
        public static SPContext Current { get; set; }
        public SPWeb Web { get; set; }
        public SPList List { get; set; }
    }

    public class SPWeb
    {
        public bool AllowUnsafeUpdates { get; set; }
        public Dictionary<string, SPList> Lists { get; } = new Dictionary<string, SPList>();
    }

    public class SPList
    {
        /// <summary>
        /// SharePoint lists have no public constructor and are made through the web's list
        /// collection; here creating one registers it under its title.
        /// </summary>
        public SPList(SPWeb web, string title)
        {
            ParentWeb = web;
            Title = title;
            web.Lists.Add(title, this);
        }

        public Guid ID { get; } = Guid.NewGuid();
        public string Title { get; }
        public SPWeb ParentWeb { get; }
        public SPFieldCollection Fields { get; } = new SPFieldCollection();

        // Changes are kept in memory at once.
        public void Update() { }
    }

    public class SPFieldCollection
    {
        private readonly List<SPField> fields = new List<SPField>();

        private SPField Find(string name) => fields.Find(f => f.InternalName == name || f.Title == name);
        public bool ContainsField(string name) => Find(name) != null;
        public SPField this[string name] => Find(name) ?? throw new ArgumentException(name);

        public string AddFieldAsXml(string schemaXml)
        {
            SPField field = (string)XElement.Parse(schemaXml).Attribute("Type") == "Lookup"
                ? new SPFieldLookup(schemaXml) : new SPField(schemaXml);
            fields.Add(field);
            return field.InternalName;
        }
    }

    public class SPField
    {
        private XElement schema;

        public SPField(string schemaXml)
        {
            SchemaXml = schemaXml;
        }

        public string SchemaXml { get => schema.ToString(); set => schema = XElement.Parse(value); }
        public string Title => Attribute("DisplayName");
        public string InternalName => Attribute("Name");
        public string SourceId => Attribute("SourceID");

        protected string Attribute(string name) => (string)schema.Attribute(name);
    }

    public class SPFieldLookup : SPField
    {
        public SPFieldLookup(string schemaXml) : base(schemaXml) { }
        public string LookupList => Attribute("List");
    }
}

// Nothing of these namespaces is used; a class in each lets the imports resolve.
namespace Microsoft.SharePoint.WebControls { internal class Unused { } }
namespace Microsoft.SharePoint.WebPartPages { internal class Unused { } }
