/*
 * Checks the schema's computed columns with hand-worked numbers. Each test fills the input columns
 * of a sample and of one or more reading rows, and the schema's expressions must give the expected
 * results. Some of these expressions take values across from the sample row. Sample adds a Samples
 * row, and Add adds a row keyed to a sample with the given column values.
 */
using System.Data;
using Xunit;

namespace JalvaTra.Tests
{
    /// <summary>The test results that the schema computes from what the lab types in.</summary>
    public class SchemaComputationTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test starts from an
        /// empty Dset.
        /// </summary>
        readonly Dset dset = new Dset();

        DataRow Sample(string name)
        {
            DataRow row = dset.Samples.NewRow();
            row["sample"] = name;
            dset.Samples.Rows.Add(row);
            return row;
        }

        DataRow Add(DataTable table, string sample, params (string column, object value)[] values)
        {
            DataRow row = table.NewRow();
            row["sample"] = sample;
            foreach (var (column, value) in values) row[column] = value;
            table.Rows.Add(row);
            return row;
        }

        [Fact]
        public void HydrometerReadingIsCorrectedAndReducedToPercentFiner()
        {
            DataRow sample = Sample("S1");
            sample["HydroMs"] = 50.0;
            sample["HydroGs"] = 2.65;
            sample["HydroFz"] = 6.0;
            sample["HydroFm"] = 1.0;
            // Ft is looked up by temperature, so T 24 gives Ft 1 and T 20 gives Ft 0.
            dset.HydroFt.Rows.Add(20, 0);
            dset.HydroFt.Rows.Add(24, 1);

            DataRow first = Add(dset.Hydro, "S1", ("R", 40.0), ("T", 24.0));
            DataRow second = Add(dset.Hydro, "S1", ("R", 20.0), ("T", 20.0));

            // Rcp = R + Ft − Fz, so 40 + 1 − 6 = 35, and at this Gs percent finer is 100 × 35 / Ms
            // 50 = 70. The second reading gives 20 + 0 − 6 = 14, that is 28 percent. L uses R + Fm
            // = 41. The IDs must differ between readings.
            Assert.Equal(35.0, (double)first["Rcp"], 9);
            Assert.Equal(70.0, (double)first["PFiner"], 9);
            Assert.Equal(16.3 - 0.163 * 41, (double)first["L"], 9);
            Assert.Equal(28.0, (double)second["PFiner"], 9);
            Assert.NotEqual(first["ID"], second["ID"]);
        }

        [Fact]
        public void GradationCoefficientsComeFromTheCharacteristicSizes()
        {
            DataRow sample = Sample("S1");
            sample["d10"] = 0.1;
            sample["d30"] = 0.5;
            sample["d60"] = 1.2;

            // cu = d60 / d10 = 1.2 / 0.1 = 12, and cc = d30² / (d10 × d60) = 0.25 / 0.12.
            Assert.Equal(12.0, (double)sample["cu"], 9);
            Assert.Equal(0.25 / 0.12, (double)sample["cc"], 9);
        }

        [Fact]
        public void AtterbergWaterContentsGiveThePlasticLimitAndIndex()
        {
            DataRow sample = Sample("S1");
            sample["ll"] = 45.0;
            DataRow ll = Add(dset.LL, "S1", ("Mcms", 60.0), ("Mcds", 50.0), ("Mc", 30.0), ("cranks", 25));
            Add(dset.PL, "S1", ("Mcms", 42.0), ("Mcds", 40.0), ("Mc", 30.0));
            Add(dset.PL, "S1", ("Mcms", 43.0), ("Mcds", 41.0), ("Mc", 30.0));

            // w = 100 × (Mcms − Mcds) / (Mcds − Mc) = 100 × 10 / 20 = 50, and it must sit at
            // ordinal 5, with cranks at 10.
            Assert.Equal(50.0, ll.Field<double>("w"), 9);
            Assert.Equal(ll.Field<double>("w"), ll.Field<double>(5));
            Assert.Equal(25, ll.ItemArray[10]);
            // The two PL trials give 2/10 = 20 percent and 2/11 = 200/11 percent. PL is their
            // mean, and PI = ll − PL.
            Assert.Equal((20.0 + 200.0 / 11) / 2, (double)sample["PL"], 9);
            Assert.Equal(45.0 - (20.0 + 200.0 / 11) / 2, (double)sample["PI"], 9);
        }

        [Fact]
        public void ProctorPointGivesMoistureDryUnitWeightAndZeroAirVoids()
        {
            DataRow sample = Sample("S1");
            sample["proctorvolume"] = 1.0 / 30;
            sample["proctorgs"] = 2.7;
            DataRow point = Add(dset.Proctor, "S1", ("moldplate", 10.0), ("moldplatemsoil", 14.0),
                ("can", 30.0), ("canmsoil", 120.0), ("candsoil", 110.0));

            // Moist unit weight = (14 − 10) / (1/30) = 120. Moisture = 100 × (120 − 110) / (110 −
            // 30) = 12.5, so dry = 120 / 1.125 and gammazav = Gs × 62.4 / (1 + 0.125 × Gs).
            Assert.Equal(120.0, (double)point["moistunitweight"], 9);
            Assert.Equal(12.5, (double)point["moistcontennt"], 9);
            Assert.Equal(120.0 / 1.125, (double)point["dryunitweight"], 9);
            Assert.Equal(2.7 * 62.4 / (1 + 0.125 * 2.7), (double)point["gammazav"], 9);
        }

        [Fact]
        public void DirectShearStressesUseTheSpecimenArea()
        {
            Sample("S1");
            DataRow test = Add(dset.Dshear, "S1", ("L", 2.0), ("B", 2.0), ("N", 100.0));
            DataRow reading = Add(dset.DirectShear, "S1", ("TestNo", test["TestNo"]), ("noofdiv", 30.0), ("calibrationfactor", 2.0));

            // The area is 2 × 2 = 4, so normal stress is 100 / 4 = 25 and shear stress is 30 × 2 /
            // 4 = 15.
            Assert.Equal(25.0, (double)test["normalstress"], 9);
            Assert.Equal(15.0, reading.Field<double>("shearstress"), 9);
        }

        [Fact]
        public void UnconfinedStrainAndStressUseTheCorrectedArea()
        {
            DataRow sample = Sample("S1");
            sample["uncheight"] = 100.0;
            sample["uncdiameter"] = 50.0;
            sample["uncringfactor"] = 2.0;
            DataRow reading = Add(dset.unconfined, "S1", ("deltal", 10.0), ("dialread", 100.0));

            // ε = 10 / 100. σ divides dialread × ring factor = 200 by the area 3.1416 × 50² / 4
            // enlarged by 1 / (1 − 0.1).
            Assert.Equal(0.1, (double)reading["epsilon"], 9);
            Assert.Equal(200 * 0.9 / (3.1416 * 2500 / 4), (double)reading["sigma"], 9);
        }

        [Fact]
        public void FallingHeadReadingTakesTheSpecimenLengthAndArea()
        {
            DataRow sample = Sample("S1");
            sample["pfl"] = 100.0;
            sample["pfd"] = 10.0;
            DataRow reading = Add(dset.permfhead, "S1", ("h1", 100.0), ("h2", 50.0), ("t", 60.0), ("Vw", 10.0));

            // L is copied from pfl, and A = 3.1416 × pfd² / 4 = 3.1416 × 25.
            Assert.Equal(100.0, (double)reading["L"], 9);
            Assert.Equal(3.1416 * 25, (double)reading["A"], 9);
        }
    }
}
