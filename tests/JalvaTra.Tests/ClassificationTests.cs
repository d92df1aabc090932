/*
 * Checks that the schema turns a sample's limits, percentages passing and gradation coefficients
 * into USCS and AASHTO symbols. Sample adds a Samples row with only the given inputs set, then
 * adds its uscs and aashto rows. Each test builds its own Dset, so samples never carry over
 * between tests. The last test shows sampleinfo combining both results once its Expression is set.
 */
using System.Data;
using Xunit;

namespace JalvaTra.Tests
{
    /// <summary>
    /// The schema classifies each sample from its classification inputs once classify has given
    /// it a uscs and an aashto row.
    /// </summary>
    public class ClassificationTests
    {
        /// <summary>
        /// A null argument leaves that column DBNull rather than zero, which is how a missing limit
        /// or size reaches the classification.
        /// </summary>
        static DataRow Sample(Dset dset, string name, double? ll, double? pl, double? p4, double? p10, double? p40, double? p200, double? cu, double? cc)
        {
            DataRow row = dset.Samples.NewRow();
            row["sample"] = name;
            if (ll.HasValue) row["classll"] = ll;
            if (pl.HasValue) row["classpl"] = pl;
            if (p4.HasValue) row["classppass4"] = p4;
            if (p10.HasValue) row["classppass10"] = p10;
            if (p40.HasValue) row["classppass40"] = p40;
            if (p200.HasValue) row["classppass200"] = p200;
            if (cu.HasValue) row["classcu"] = cu;
            if (cc.HasValue) row["classcc"] = cc;
            dset.Samples.Rows.Add(row);
            // classify: one uscs and one aashto row per sample
            dset.uscs.Rows.Add(name);
            dset.aashto.Rows.Add(name);
            return row;
        }

        [Fact]
        public void UscsGivesFineGrainedCleanCoarseAndDualSymbols()
        {
            var dset = new Dset();
            DataRow lean = Sample(dset, "clay", 35, 20, 100, null, null, 70, null, null);
            DataRow sand = Sample(dset, "sand", null, null, 90, null, null, 3, 7, 1.5);
            DataRow gravel = Sample(dset, "gravel", 30, 25, 40, null, null, 8, 5, 2);
            // With no limits and 30 percent passing No. 200 this sample fits no symbol. The
            // assertion below expects an empty string, not DBNull.
            DataRow unknown = Sample(dset, "unknown", null, null, 90, null, null, 30, null, null);

            Assert.Equal("CL", lean["uscs"]);
            Assert.Equal("SW", sand["uscs"]);
            Assert.Equal("GW-GM", gravel["uscs"]);
            Assert.Equal("", unknown["uscs"]);
        }

        [Fact]
        public void AashtoGivesTheGroupWithItsGroupIndex()
        {
            var dset = new Dset();
            DataRow a6 = Sample(dset, "a6", 35, 20, null, 100, 95, 80, null, null);
            DataRow a76 = Sample(dset, "a76", 55, 25, null, 100, 90, 60, null, null);
            DataRow a26 = Sample(dset, "a26", 35, 20, null, 90, 60, 30, null, null);
            DataRow a1 = Sample(dset, "a1a", 20, 18, null, 40, 20, 10, null, null);

            Assert.Equal("A-6 (10)", a6["aashto"]);
            Assert.Equal("A-7-6 (15)", a76["aashto"]);
            Assert.Equal("A-2-6 (1)", a26["aashto"]);
            Assert.Equal("A-1-a (0)", a1["aashto"]);
        }

        [Fact]
        public void SampleInfoShowsBothOnceTheWindowSetsItsExpression()
        {
            var dset = new Dset();
            // The same inputs as the a6 sample of the AASHTO test plus 100 percent passing No. 4,
            // so the expected text joins CL and A-6 (10).
            DataRow lean = Sample(dset, "clay", 35, 20, 100, 100, 95, 80, null, null);

            // Window_Loaded
            dset.Samples.sampleinfoColumn.Expression = "'USCS: '+uscs+', AASHTO: '+aashto";

            Assert.Equal("USCS: CL, AASHTO: A-6 (10)", lean["sampleinfo"]);
        }
    }
}
