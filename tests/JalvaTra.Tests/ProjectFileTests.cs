/*
 * Checks the project file and the window's table edits against the schema. A data set saved with
 * WriteXml must read back both into a new Dset and into a plain DataSet loaded with the embedded
 * schema. Rows added by position must land in the columns the window expects. Deleting a sample or
 * a borehole must remove the rows keyed to it in every table. The tests call the same DataSet
 * methods as the handlers named in their comments, not the handlers.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Xunit;

namespace JalvaTra.Tests
{
    public class ProjectFileTests
    {
        [Fact]
        public void ProjectFileKeepsRowsValuesAndTypesForTheWindowAndTheReports()
        {
            var dset = new Dset();
            dset.Boreholes.Rows.Add("metric", "BH-1");
            dset.Samples.Rows.Add("BH-1", "S-1");
            DataRow general = dset.General.NewRow();
            general["project"] = "Road cut";
            general["proctorunit"] = "lb";
            dset.General.Rows.Add(general);
            DataRow proctor = dset.Proctor.NewRow();
            proctor["sample"] = "S-1";
            proctor["moldplate"] = 4250.5;
            proctor["canno"] = "C7";
            dset.Proctor.Rows.Add(proctor);

            // A unique temporary name, deleted in finally so that a failing assertion leaves no
            // file behind.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".DLab");
            try
            {
                // save_Click
                var writer = new XmlTextWriter(new FileStream(file, FileMode.Create), Encoding.Unicode);
                // WriteXml without an XmlWriteMode writes data only, so both readers below depend
                // on the schema they already hold. Closing the writer flushes it and frees the
                // file before it is read.
                dset.WriteXml(writer);
                writer.Close();

                // open_Click
                var opened = new Dset();
                opened.ReadXml(file);
                Assert.Equal("S-1", opened.Samples.Rows[0]["sample"]);
                Assert.Equal("Road cut", opened.General[0]["project"]);
                Assert.Equal(4250.5, opened.Proctor.Rows[0].Field<double>("moldplate"));
                Assert.Equal("C7", opened.Proctor.Rows[0]["canno"]);

                // reportviewer
                var reports = new DataSet();
                using (Stream schema = typeof(Dset).Assembly.GetManifestResourceStream("JalvaTra.Dset.xsd"))
                {
                    reports.ReadXmlSchema(schema);
                }
                reports.ReadXml(file);
                Assert.Equal("BH-1", reports.Tables["Samples"].Rows[0]["BH"]);
                Assert.Equal("lb", reports.Tables["General"].Rows[0]["proctorunit"]);
                // A plain ReadXml with no schema would infer every column as string. This checks
                // that moldplate keeps its double type for the reports.
                Assert.Equal(typeof(double), reports.Tables["Proctor"].Columns["moldplate"].DataType);
                Assert.Equal(4250.5, reports.Tables["Proctor"].Rows[0]["moldplate"]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void RowsTheWindowAddsByPositionLandInTheirColumns()
        {
            var dset = new Dset();
            // new_Click, AddBH_Click, assignsieve_Click, consapply_Click
            dset.Sieves.Rows.Add("4", 4.75, "True");
            dset.HydroFt.Rows.Add(15, -1.1);
            // Null arguments leave their columns DBNull. Of the thirteen values, the seventh (1.5)
            // lands in gwl and the thirteenth (30.0) in z.
            dset.Boreholes.Rows.Add("metric", "BH-1", null, null, null, null, 1.5, 0.5, 12.0, "rotary", 10.0, 20.0, 30.0);
            dset.Samples.Rows.Add("BH-1", "S-1");
            dset.Sievetest.Rows.Add("S-1", "BH-1", "4", 4.75, null, null, null, null, null);
            dset.consolidation.Rows.Add("S-1", 50.0, 4.0, 2.0, 0.12, "BH-1", "loading");
            dset.consolidationP.Rows.Add("BH-1", "S-1", 50.0, null, "loading", null, null, null);
            // By position, 0.1 at index 3 lands in fdialread, 20.0 and 8.0 at indexes 5 and 6 in
            // htf and hv, and the fifteenth value in loading.
            dset.consolidation1.Rows.Add("BH-1", "S-1", 0, 0.1, null, 20.0, 8.0, 0.7, null, null, null, null, null, null, "loading");

            Assert.True((bool)dset.Sieves.Rows[0]["default"]);
            Assert.Equal(4.75, dset.Sieves.Rows[0]["opening"]);
            Assert.Equal(-1.1, dset.HydroFt.Rows[0]["Ft"]);
            Assert.Equal("BH-1", dset.Boreholes.Rows[0]["BH"]);
            Assert.Equal(1.5, dset.Boreholes.Rows[0]["gwl"]);
            Assert.Equal(30.0, dset.Boreholes.Rows[0]["z"]);
            Assert.Equal("4", dset.Sievetest.Rows[0]["No"]);
            Assert.Equal(4.75, dset.Sievetest.Rows[0]["opening"]);
            Assert.Equal(2.0, dset.consolidation.Rows[0]["radicalt"]);
            Assert.Equal("loading", dset.consolidation.Rows[0]["loading"]);
            Assert.Equal("loading", dset.consolidationP.Rows[0]["loading"]);
            Assert.Equal(0.1, dset.consolidation1.Rows[0]["fdialread"]);
            Assert.Equal(20.0, dset.consolidation1.Rows[0]["htf"]);
            Assert.Equal(8.0, dset.consolidation1.Rows[0]["hv"]);
            Assert.Equal("loading", dset.consolidation1.Rows[0]["loading"]);
            // consolidation3chart and consolidation33chart wipe these ordinals as the step results
            // that they then compute again.
            foreach (DataTable steps in new[] { dset.consolidation1, dset.consolidation11 })
                Assert.Equal(new[] { "deltah", "htf", "hv", "e", "htav", "t901", "t501" },
                    new[] { 4, 5, 6, 7, 8, 11, 12 }.Select(i => steps.Columns[i].ColumnName));
        }

        [Fact]
        public void DeletingASampleOrABoreholeTakesItsRowsWithIt()
        {
            var dset = new Dset();
            dset.Boreholes.Rows.Add("metric", "BH-1");
            dset.Boreholes.Rows.Add("metric", "BH-2");
            dset.Samples.Rows.Add("BH-1", "S-1");
            dset.Samples.Rows.Add("BH-1", "S-2");
            dset.Samples.Rows.Add("BH-2", "S-3");
            // Gives every table with a sample column, except Samples itself, a row for S-1. Only
            // WaterContent also gets a row for S-2.
            foreach (DataTable table in dset.Tables)
            {
                if (table == dset.Samples || !table.Columns.Contains("sample")) continue;
                DataRow row = table.NewRow();
                row["sample"] = "S-1";
                table.Rows.Add(row);
            }
            DataRow other = dset.WaterContent.NewRow();
            other["sample"] = "S-2";
            dset.WaterContent.Rows.Add(other);
            dset.AcceptChanges();

            // SampleDel_Click
            dset.Samples.Rows[0].Delete();
            dset.Samples.AcceptChanges();
            dset.AcceptChanges();
            foreach (DataTable table in dset.Tables)
                if (table.Columns.Contains("sample"))
                    Assert.DoesNotContain(table.AsEnumerable(), row => row["sample"].ToString() == "S-1");
            Assert.Single(dset.WaterContent.Rows);

            // BHDel_Click
            dset.Boreholes.Rows[0].Delete();
            dset.Boreholes.AcceptChanges();
            dset.AcceptChanges();
            Assert.Equal("S-3", Assert.Single(dset.Samples.AsEnumerable())["sample"]);
            Assert.Empty(dset.WaterContent.Rows);
        }
    }
}
