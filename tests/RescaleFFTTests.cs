/*
 * Loads numbered builds of an FFT rescaling plugin through PluginHost, feeds them the bins 1 to
 * count, and checks the first output's band sums. Some builds also get their band counts checked
 * on later outputs. With 8 bins and the default Spread Count, bands of bins 1, 2, 3–4 and 5–8 give
 * 1, 2, 7 and 26.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using VVVV.Core;
using Xunit;

public class RescaleFFTTests
{
    /// <summary>
    /// A part name such as "006_part" is loaded as 006_part.dll from AppContext.BaseDirectory.
    /// </summary>
    static PluginHost Load(string part)
    {
        return new PluginHost(Path.Combine(AppContext.BaseDirectory, part + ".dll"));
    }

    // Evaluates the node on the bins 1 … count; a null Spread Count leaves its default.
    static double[] Evaluate(PluginHost host, int count, double? spreadCount, double normalize = 1)
    {
        // Spread Count is left out when null, so PluginHost.Evaluate gives that pin its
        // DefaultValue.
        var values = new Dictionary<string, double[]>
        {
            ["FFT Input"] = Enumerable.Range(1, count).Select(i => (double)i).ToArray(),
            ["Normalize"] = new[] { normalize },
        };
        if (spreadCount != null)
            values["Spread Count"] = new[] { spreadCount.Value };
        host.Evaluate(values);
        return host.Outputs[0].Spread.Values;
    }

    [Theory]
    [InlineData("001_Values", new double[] { 1, 20, 115 }, new double[0])]
    [InlineData("002_RescaleFFT", new double[] { 1, 20, 115 }, new double[0])]
    [InlineData("003_ValueRescaleFFT", new double[] { 1, 20, 115 }, new double[0])]
    [InlineData("004_RenriNo", new double[] { 1, 20, 115 }, new double[] { 1, 5, 10 })]
    [InlineData("005_ValueRescaleFFT", new double[] { 1, 20, 115 }, new double[0])]
    [InlineData("006_part", new double[] { 1.5, 5, 12 }, new double[] { 2, 5, 9 })]
    [InlineData("007_part", new double[] { 1, 20, 115 }, new double[0])]
    [InlineData("008_Values", new double[] { 1, 20, 115 }, new double[0])]
    public void SumsTheBinsIntoBands(string part, double[] output, double[] bandCounts)
    {
        var host = Load(part);
        Assert.Equal(output, Evaluate(host, 16, 3));
        // Builds with no further outputs must give an empty sequence here. For 006_part the counts
        // 2, 5 and 9 match its outputs as 3/2, 25/5 and 108/9.
        Assert.Equal(bandCounts, host.Outputs.Skip(1).SelectMany(o => o.Spread.Values));
    }

    [Fact]
    public void NormalizeOffGivesPlainSums()
    {
        var host = Load("006_part");
        Assert.Equal(new double[] { 3, 25, 108 }, Evaluate(host, 16, 3, 0));
        // 32 bands: the sum of their powers of two passes an int's range
        Assert.Equal(new double[] { 57, 126, 300, 792, 427 }, Evaluate(host, 64, 32, 0).Skip(27));
    }

    [Theory]
    [InlineData("001_Values")]
    [InlineData("002_RescaleFFT")]
    [InlineData("003_ValueRescaleFFT")]
    [InlineData("004_RenriNo")]
    [InlineData("005_ValueRescaleFFT")]
    [InlineData("006_part")]
    [InlineData("007_part")]
    [InlineData("008_Values")]
    public void RecomputesTheBandsOnChangeClampedToHalfTheBins(string part)
    {
        // One host serves all four calls, so each evaluation follows a change in the inputs, which
        // Spread.Assign flags through IsChanged.
        var host = Load(part);
        Assert.Equal(new double[] { 1, 2, 7, 26 }, Evaluate(host, 8, null, 0));
        Assert.Equal(new double[] { 36 }, Evaluate(host, 8, 1, 0));
        Assert.Equal(new double[] { 10 }, Evaluate(host, 4, 1, 0));
        // With no bins, SpreadMax is still 1 from Normalize and Spread Count, yet the output must
        // be empty.
        Assert.Empty(Evaluate(host, 0, 1, 0));
    }
}
