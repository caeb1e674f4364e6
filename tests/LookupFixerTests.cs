/*
 * Checks the control through the example host: each test rebuilds the web with Program.SetUp,
 * loads the control with Program.Load, then inspects the Project column of Tasks.
 */
namespace SelveNo.NestedTasks.Tests
{
    using Microsoft.SharePoint;
    using SelveNo.NestedTasks.Example;
    using Xunit;

    public class LookupFixerTests
    {
        [Fact]
        public void LoadPointsTheColumnAtTheTargetListOnce()
        {
            SPList tasks = Program.SetUp();
            SPField before = tasks.Fields["Project"];
            string projects = SPContext.Current.Web.Lists["Projects"].ID.ToString();
            // This is the schema expected if List held the Projects ID in braces, and the second
            // load must leave such a column as it is.
            string braced = before.SchemaXml.Replace("Self", "{" + projects + "}");

            Program.Load("Project", "Projects");
            SPField after = tasks.Fields["Project"];
            Assert.Equal(projects, after.SourceId);
            Assert.Contains("List=\"" + projects + "\"", after.SchemaXml);
            // The column must be changed in place, since the same field object is expected after
            // the load.
            Assert.Same(before, after);

            after.SchemaXml = braced;
            Program.Load("Project", "Projects");
            Assert.Equal(braced, tasks.Fields["Project"].SchemaXml);
        }

        [Fact]
        public void EmptyTargetListNameTargetsTheCurrentList()
        {
            SPList tasks = Program.SetUp();
            Assert.Equal("Tasks", Program.Load("Project", "").TargetListName);
            Assert.Equal(tasks.ID.ToString(), tasks.Fields["Project"].SourceId);
        }

        [Fact]
        public void EmptyLookupFieldNameLeavesTheFields()
        {
            SPList tasks = Program.SetUp();
            SPField before = tasks.Fields["Project"];
            Program.Load("", "Projects");
            Assert.Same(before, tasks.Fields["Project"]);
        }
    }
}
