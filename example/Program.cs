// Does the host's part: builds a stand-in web, sets the context and loads a page holding the control.
namespace SelveNo.NestedTasks.Example
{
    using System;
    using System.IO;
    using System.Web;
    using System.Web.UI;
    using Microsoft.SharePoint;
    using SelveNo.NestedTasks.WebControls;

    /// <summary>
    /// Serves as the console host and as the setup that the tests call.
    /// </summary>
    public static class Program
    {
        // "Tasks", the current list, holds a portable lookup column "Project".
        public static SPList SetUp()
        {
            SPWeb web = new SPWeb();
            SPList tasks = new SPList(web, "Tasks");
            // Creating a list adds it to the web's Lists under its title, so this unassigned
            // Projects list can still be reached there.
            new SPList(web, "Projects");
            tasks.Fields.AddFieldAsXml("<Field Type=\"Lookup\" ID=\"" + Guid.NewGuid() + "\" Name=\"Project\" DisplayName=\"Project\""
                + " List=\"Self\" SourceID=\"http://schemas.microsoft.com/sharepoint/v3\" />");
            // Replaces the static context on every call, so each run starts from a new web with
            // Tasks as the current list.
            SPContext.Current = new SPContext { Web = web, List = tasks };
            return tasks;
        }

        public static LookupFixer Load(string lookupFieldName, string targetListName)
        {
            LookupFixer fixer = new LookupFixer { LookupFieldName = lookupFieldName, TargetListName = targetListName };
            Page page = new Page();
            page.Controls.Add(fixer);
            // Runs the page lifecycle, and with it the added control, against a dummy request for
            // the local root, writing the response to TextWriter.Null.
            page.ProcessRequest(new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null)));
            return fixer;
        }

        public static void Main(string[] args)
        {
            SPList tasks = SetUp();
            foreach (SPList list in SPContext.Current.Web.Lists.Values) Console.WriteLine(list.Title + " " + list.ID);
            Console.WriteLine(tasks.Fields["Project"].SchemaXml);
            for (int i = 0; i < 2; i++)
            {
                // args[0] must be present; a missing second argument becomes an empty target name.
                Load(args[0], args.Length > 1 ? args[1] : "");
                Console.WriteLine(tasks.Fields["Project"].SchemaXml);
            }
        }
    }
}
