using System.Data;
using System.IO;

namespace JalvaTra
{
    /// <summary>
    /// The laboratory's data set. Its tables and columns come from the embedded schema Dset.xsd,
    /// which is also what reportviewer hands to the reports.
    /// </summary>
    public class Dset : DataSet
    {
        public const string SchemaName = "JalvaTra.Dset.xsd";

        public Dset()
        {
            // The typed tables read their own columns first; ReadXmlSchema then adds the rest.
            Tables.Add(new SamplesDataTable());
            Tables.Add(new GeneralDataTable());
            using (Stream schema = OpenSchema())
            {
                ReadXmlSchema(schema);
            }
        }

        static Stream OpenSchema()
        {
            return typeof(Dset).Assembly.GetManifestResourceStream(SchemaName);
        }

        public SamplesDataTable Samples => (SamplesDataTable)Tables["Samples"];
        public GeneralDataTable General => (GeneralDataTable)Tables["General"];
        public DataTable Boreholes => Tables["Boreholes"];
        public DataTable Density => Tables["Density"];
        public DataTable DirectShear => Tables["DirectShear"];
        public DataTable Dshear => Tables["Dshear"];
        public DataTable Hydro => Tables["Hydro"];
        public DataTable HydroFt => Tables["HydroFt"];
        public DataTable LL => Tables["LL"];
        public DataTable PL => Tables["PL"];
        public DataTable Proctor => Tables["Proctor"];
        public DataTable Setnames => Tables["Setnames"];
        public DataTable Sieves => Tables["Sieves"];
        public DataTable Sieveset => Tables["Sieveset"];
        public DataTable Sievetest => Tables["Sievetest"];
        public DataTable WaterContent => Tables["WaterContent"];
        public DataTable aashto => Tables["aashto"];
        public DataTable consloadp => Tables["consloadp"];
        public DataTable consloadp1 => Tables["consloadp1"];
        public DataTable consolidation => Tables["consolidation"];
        public DataTable consolidation1 => Tables["consolidation1"];
        public DataTable consolidation11 => Tables["consolidation11"];
        public DataTable consolidation2 => Tables["consolidation2"];
        public DataTable consolidationP => Tables["consolidationP"];
        public DataTable consolidationP1 => Tables["consolidationP1"];
        public DataTable constiming => Tables["constiming"];
        public DataTable constiming1 => Tables["constiming1"];
        public DataTable constimingunload => Tables["constimingunload"];
        public DataTable constimingunload1 => Tables["constimingunload1"];
        public DataTable consunload => Tables["consunload"];
        public DataTable consunload1 => Tables["consunload1"];
        public DataTable permchead => Tables["permchead"];
        public DataTable permfhead => Tables["permfhead"];
        public DataTable unconfined => Tables["unconfined"];
        public DataTable uscs => Tables["uscs"];

        /// <summary>A table that reads its own columns from the schema.</summary>
        public abstract class SchemaTable : DataTable
        {
            protected SchemaTable(string name) : base(name)
            {
                using (Stream schema = OpenSchema())
                {
                    ReadXmlSchema(schema);
                }
            }
        }

        public class SamplesDataTable : SchemaTable
        {
            public SamplesDataTable() : base("Samples") { }

            public DataColumn sampleinfoColumn => Columns["sampleinfo"];
        }

        public class GeneralDataTable : SchemaTable
        {
            public GeneralDataTable() : base("General") { }

            public DataRow this[int index] => Rows[index];
        }
    }
}
