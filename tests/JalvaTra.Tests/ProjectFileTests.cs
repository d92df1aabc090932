using System;
using System.Data;
using System.IO;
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

            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".DLab");
            try
            {
                // save_Click
                var writer = new XmlTextWriter(new FileStream(file, FileMode.Create), Encoding.Unicode);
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
                Assert.Equal(typeof(double), reports.Tables["Proctor"].Columns["moldplate"].DataType);
                Assert.Equal(4250.5, reports.Tables["Proctor"].Rows[0]["moldplate"]);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
