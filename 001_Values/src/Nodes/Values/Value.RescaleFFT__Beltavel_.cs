/*
 * Groups linear FFT bins into fewer bands whose widths grow with the square of the band number,
 * and outputs the sum of the bins in each band. Evaluate rebuilds the band widths in FSliceCounts
 * only when the count pin changes or the input slice count differs from the cached FFFTCount, and
 * reuses them otherwise.
 */
#region using

using System;
using System.ComponentModel.Composition;

using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VColor;
using VVVV.Utils.VMath;
using VVVV.Core.Logging;

#endregion using

namespace VVVV.Nodes
{
    public static class ArrayExtensions
    {
        public static int Sum(this int[] a)
        {
            int len = a.Length;
            int sum = 0;
            for (int i = 0; i < len; i++)
            {
                sum += a[i];
            }
            return sum;
        }
    }

    #region PluginInfo
    [PluginInfo(Name="RescaleFFT", Category="Value", Help="Rescales the linear FFT bands to a log scale", Tags="")]
    #endregion PluginInfo

    public class ValueRescaleFFTNode : IPluginEvaluate
    {
        #region fields & pins
        [Input("FFT Input")]
        private ISpread<double> FInput;

        [Input("Spread Count", DefaultValue = 16, IsSingle=true)]
        private IDiffSpread<int> FSpreadCount;

        [Output("Output")]
        private ISpread<double> FOutput;

        [Import]
        private ILogger FLogger;
        private int FCount;
        private int FFFTCount;
        private int[] FSliceCounts;
        #endregion fields & pins

        public void Evaluate(int SpreadMax)
        {
            if (FSpreadCount.IsChanged || FFFTCount != FInput.SliceCount)
            { 
                FFFTCount = FInput.SliceCount;
                // The band count is capped at half the number of input bins.
                FCount = Math.Min(FSpreadCount[0], FFFTCount / 2);
                FSliceCounts = new int[FCount];
                for (int i = 1; i <= FCount; i++)
                {
                    FSliceCounts[i - 1] = i * i;
                } 
                // With 16 bins and 4 bands, the squares 1, 4, 9, 16 sum to 30, so the scale is
                // 16/30; the widths round to 1, 2, 5, 9.
                double scale = FFFTCount / (double)FSliceCounts.Sum();
                for (int i = 0; i < FCount; i++)
                {
                    // Each band keeps at least one bin.
                    FSliceCounts[i] = (int)Math.Max(Math.Round(FSliceCounts[i] * scale), 1);
                }
                // The last band takes up the rounding difference so the widths add up to the bin
                // count, turning the 9 above into 8.
                if (FCount > 0)
                    FSliceCounts[FCount - 1] += FFFTCount - FSliceCounts.Sum();
            }
            FOutput.SliceCount = FCount;
            // start carries across bands, so each band reads the bins that follow the previous
            // band's bins.
            int start = 0;
            for (int i = 0; i < FCount; i++)
            {
                FOutput[i] = 0;
                for (int j = 0; j < FSliceCounts[i]; j++)
                    FOutput[i] += FInput[start++];
            }

        }
    }
}
