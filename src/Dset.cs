/*
 * Builds the laboratory data set from the embedded XML schema. The constructor first registers,
 * under their schema names, the tables that need their own .NET types. It then reads the schema
 * into a scratch DataSet and merges it in, which gives those tables their columns and adds the
 * rest. The properties only look tables up by name, and SchemaTable lets the typed tables hand out
 * SampleRow, BoreholeRow or SetnameRow rows whose key column can be read directly. A table name
 * therefore has to agree in the schema and here.
 */
using System;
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
        /// <summary>
        /// Manifest resource name of the schema (namespace plus file name). The tests open the same
        /// literal, so renaming the resource means changing both.
        /// </summary>
        public const string SchemaName = "JalvaTra.Dset.xsd";

        public Dset()
        {
            // The typed tables come first, by name only: merging the schema gives them their
            // columns, and adds the other tables, the relations and the computed columns.
            Tables.Add(new SamplesDataTable());
            Tables.Add(new GeneralDataTable());
            Tables.Add(new SchemaTable<BoreholeRow>("Boreholes"));
            Tables.Add(new SchemaTable<DataRow>("consolidation"));
            Tables.Add(new SchemaTable<DataRow>("consolidation2"));
            Tables.Add(new SchemaTable<SampleRow>("consolidationP"));
            Tables.Add(new SchemaTable<DataRow>("consloadp"));
            Tables.Add(new SchemaTable<DataRow>("consunload"));
            Tables.Add(new SchemaTable<DataRow>("constiming"));
            Tables.Add(new SchemaTable<DataRow>("constimingunload"));
            Tables.Add(new SchemaTable<SampleRow>("consolidationP1"));
            Tables.Add(new SchemaTable<SampleRow>("aashto"));
            Tables.Add(new SchemaTable<SampleRow>("uscs"));
            Tables.Add(new SchemaTable<SampleRow>("permchead"));
            Tables.Add(new SchemaTable<SampleRow>("permfhead"));
            Tables.Add(new SchemaTable<SetnameRow>("Setnames"));
            // Reading into a scratch DataSet and merging keeps the table objects added above,
            // which Merge matches by table name and gives the schema's columns. The schema holds
            // no rows, so preserveChanges false touches no data.
            var schema = new DataSet();
            using (Stream stream = typeof(Dset).Assembly.GetManifestResourceStream(SchemaName))
            {
                schema.ReadXmlSchema(stream);
            }
            // Merge does not carry over the data set's own name, and WriteXml writes DataSetName
            // as the root element. It is copied so that a saved file can later be read by a plain
            // DataSet loaded with the same schema.
            DataSetName = schema.DataSetName;
            CaseSensitive = schema.CaseSensitive;
            Merge(schema, false, MissingSchemaAction.Add);
        }

        /// <summary>
        /// Each accessor looks its table up by name on every call. The casts hold only for the
        /// names added in the constructor, and a name the schema lacks gives null.
        /// </summary>
        public SamplesDataTable Samples => (SamplesDataTable)Tables["Samples"];
        public GeneralDataTable General => (GeneralDataTable)Tables["General"];
        public SchemaTable<BoreholeRow> Boreholes => (SchemaTable<BoreholeRow>)Tables["Boreholes"];
        public DataTable Density => Tables["Density"];
        public DataTable DirectShear => Tables["DirectShear"];
        public DataTable Dshear => Tables["Dshear"];
        public DataTable Hydro => Tables["Hydro"];
        public DataTable HydroFt => Tables["HydroFt"];
        public DataTable LL => Tables["LL"];
        public DataTable PL => Tables["PL"];
        public DataTable Proctor => Tables["Proctor"];
        public SchemaTable<SetnameRow> Setnames => (SchemaTable<SetnameRow>)Tables["Setnames"];
        public DataTable Sieves => Tables["Sieves"];
        public DataTable Sieveset => Tables["Sieveset"];
        public DataTable Sievetest => Tables["Sievetest"];
        public DataTable WaterContent => Tables["WaterContent"];
        public SchemaTable<SampleRow> aashto => (SchemaTable<SampleRow>)Tables["aashto"];
        public SchemaTable<DataRow> consloadp => (SchemaTable<DataRow>)Tables["consloadp"];
        public DataTable consloadp1 => Tables["consloadp1"];
        public SchemaTable<DataRow> consolidation => (SchemaTable<DataRow>)Tables["consolidation"];
        public DataTable consolidation1 => Tables["consolidation1"];
        public DataTable consolidation11 => Tables["consolidation11"];
        public SchemaTable<DataRow> consolidation2 => (SchemaTable<DataRow>)Tables["consolidation2"];
        public SchemaTable<SampleRow> consolidationP => (SchemaTable<SampleRow>)Tables["consolidationP"];
        public SchemaTable<SampleRow> consolidationP1 => (SchemaTable<SampleRow>)Tables["consolidationP1"];
        public SchemaTable<DataRow> constiming => (SchemaTable<DataRow>)Tables["constiming"];
        public DataTable constiming1 => Tables["constiming1"];
        public SchemaTable<DataRow> constimingunload => (SchemaTable<DataRow>)Tables["constimingunload"];
        public DataTable constimingunload1 => Tables["constimingunload1"];
        public SchemaTable<DataRow> consunload => (SchemaTable<DataRow>)Tables["consunload"];
        public DataTable consunload1 => Tables["consunload1"];
        public SchemaTable<SampleRow> permchead => (SchemaTable<SampleRow>)Tables["permchead"];
        public SchemaTable<SampleRow> permfhead => (SchemaTable<SampleRow>)Tables["permfhead"];
        public DataTable unconfined => Tables["unconfined"];
        public SchemaTable<SampleRow> uscs => (SchemaTable<SampleRow>)Tables["uscs"];

        /// <summary>
        /// A table that the schema gives its columns, and whose rows can be enumerated and queried
        /// as TRow.
        /// </summary>
        public class SchemaTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
        {
            /// <summary>
            /// Kept beside the named constructor because DataTable makes copies of a table, as in
            /// Clone, through a parameterless constructor of its runtime type.
            /// </summary>
            public SchemaTable() { }

            public SchemaTable(string name)
            {
                TableName = name;
            }

            protected override Type GetRowType() => typeof(TRow);

            /// <summary>
            /// Plain DataRow goes through the base because its DataRowBuilder constructor is not
            /// public, so Activator could not reach it. Any other TRow is built by reflection and
            /// must have a public constructor taking a DataRowBuilder, as the three row classes
            /// below do.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return typeof(TRow) == typeof(DataRow) ? base.NewRowFromBuilder(builder) : (DataRow)Activator.CreateInstance(typeof(TRow), builder);
            }
        }

        /// <summary>A row of a table keyed by sample.</summary>
        public class SampleRow : DataRow
        {
            public SampleRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// DBNull.ToString gives an empty string, so a row with no sample reads as "" instead
            /// of throwing.
            /// </summary>
            public string sample => this["sample"].ToString();
        }

        /// <summary>A row of the boreholes.</summary>
        public class BoreholeRow : DataRow
        {
            public BoreholeRow(DataRowBuilder builder) : base(builder) { }

            public string BH => this["BH"].ToString();
        }

        /// <summary>A row of the sieve set names.</summary>
        public class SetnameRow : DataRow
        {
            public SetnameRow(DataRowBuilder builder) : base(builder) { }

            public string setname => this["setname"].ToString();
        }

        public class SamplesDataTable : SchemaTable<DataRow>
        {
            public SamplesDataTable() : base("Samples") { }

            public DataColumn sampleinfoColumn => Columns["sampleinfo"];
        }

        public class GeneralDataTable : SchemaTable<DataRow>
        {
            public GeneralDataTable() : base("General") { }

            /// <summary>
            /// Indexes Rows directly, so an index past the last row throws instead of giving null.
            /// </summary>
            public DataRow this[int index] => Rows[index];
        }
    }
}
