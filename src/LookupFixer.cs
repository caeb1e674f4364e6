namespace SelveNo.NestedTasks.WebControls
{
    using System;
    using System.Web;
    using System.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Microsoft.SharePoint;
    using Microsoft.SharePoint.WebControls;
    using Microsoft.SharePoint.WebPartPages;

    /// <summary>
    /// This Control rebuilds the LookUp fields used by the module
    /// The rebuild is needed because the Guid of the configuration 
    /// lists is discreved, in order to be portable.
    /// This W.C. will find all the fields that are based on lookups, 
    /// and recreate the lookup based on the target lists
    /// </summary>
    public class LookupFixer : WebControl
    {
        private string lookupFieldName = "";

        public string LookupFieldName
        {
            get { return lookupFieldName; }
            set { lookupFieldName = value; }
        }

        private string targetListName = "";
        public string TargetListName
        {
            get { return targetListName; }
            set { targetListName = value; }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            // Runs on every page load, so the compare below is what keeps this from rebuilding the
            // column each time.
            SPList list = SPContext.Current.List;

            FixLookUps(list);

            base.OnLoad(e);
        }

        /// <summary>
        /// This is the program that executes all the things
        /// </summary>
        public void FixLookUps(SPList list)
        {
            string lfn = LookupFieldName;
            // A list without the configured column is left untouched; an empty LookupFieldName
            // matches no column.
            if (list.Fields.ContainsField(lfn))
            {
                // needed to allow updates
                list.ParentWeb.AllowUnsafeUpdates = true;
                // get the lookup field
                SPFieldLookup lookupField = (SPFieldLookup)list.Fields[lfn];
                // get the target list
                SPList targetList = GetTargetList();
                // only change the lookup fields that need it
                if (!Guid.TryParse(lookupField.LookupList, out Guid listId) || listId != targetList.ID)
                {
                    // The column is changed in place, keeping its id and its items' values; its new schema is
                    // built from this saved schema.
                    string Xml = lookupField.SchemaXml;
                    string filedTitle = lookupField.Title;
                    list.Update();
                    // build the xml for the new field
                    Xml = Xml.Replace(@"http://schemas.microsoft.com/sharepoint/v3", targetList.ID.ToString());
                    // Any "Self" in the schema, such as a List attribute pointing at the current
                    // list, is replaced too, so the recreated lookup always targets the chosen
                    // list.
                    Xml = Xml.Replace(@"Self", targetList.ID.ToString());
                    lookupField.SchemaXml = Xml;
                    list.Update();
                }
            }
        }

        /// <summary>
        /// Helper program to get the target list
        /// </summary>
        private SPList GetTargetList()
        {
            // With no TargetListName set, the current list is the target, and the name is stored
            // so later calls reuse it.
            if (TargetListName.Length == 0) TargetListName = SPContext.Current.List.Title;
            // The list is looked up by title in the current web, not in the web of the list passed
            // to FixLookUps.
            return SPContext.Current.Web.Lists[TargetListName];
        }

    }
}
