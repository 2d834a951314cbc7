/*
 * Groups consecutive input slices into bands whose widths double from one band to the next,
 * summing linear FFT bins onto a log-like scale. Band widths are recomputed only when Spread Count
 * or the input slice count changes, and are kept in FBandCounts between evaluations. Each
 * evaluation walks the input in order, summing each band's slices, optionally dividing by the band
 * width, and also outputting the widths.
 */
using VVVV.PluginInterfaces.V2;
using VVVV.Core.Logging;
using System;
using System.Linq;
using System.ComponentModel.Composition;

namespace VVVV.Nodes
{

    [PluginInfo(Name = "RescaleFFT", Category = "Value", Help = "Rescales the linear FFT bands to a log scale", Tags = "")]

    public class ValueRescaleFFTNode : IPluginEvaluate
    {
        #region fields & pins

        [Input("FFT Input")]
        ISpread<double> FInput;

        [Input("Normalize", DefaultValue = 1, IsSingle = true)]
        ISpread<bool> FNormalize;

        [Input("Spread Count", DefaultValue = 16, IsSingle = true)]
        ISpread<int> FSpreadCount;   

        [Output("Output")]
        ISpread<double> FOutput;

        [Output("Band Counts")]
        ISpread<double> FBandCountOut;

        [Import()]
        ILogger FLogger;

        private int FCount;

        private int FFFTCount;

        private int[] FBandCounts;

        #endregion fields & pins

        //called when data for the node should be updated
        public void Evaluate(int SpreadMax)
        {
            if ((FSpreadCount[0] != FCount) || (FFFTCount != FInput.SliceCount))
            {
                FFFTCount = FInput.SliceCount;
                // Bands are capped at half the input slices and clamped at zero, so 32 slices with
                // Spread Count 16 gives 16 bands.
                FCount = Math.Max(0, Math.Min(FSpreadCount[0], FFFTCount/2));
                FBandCounts = new int[FCount];
                double[] weights = new double[FCount];

                for (int i = 0; i < FCount; i++)
                {
                    weights[i] = Math.Pow(2, i);
                }

                // Scales the doubling weights so their total matches the slice count: 32 slices
                // and 4 bands give weights 1, 2, 4, 8 summing to 15, hence widths 2, 4, 9 and 17.
                double unit = FFFTCount / weights.Sum();

                for (int i = 0; i < FCount; i++){
                    // Rounding to zero is raised to one slice per band.
                    FBandCounts[i] = (int)Math.Max(Math.Round(weights[i] * unit), 1);
                }

                // The last band absorbs the rounding remainder so the widths add up to the slice
                // count.
                if (FCount > 0)
                    FBandCounts[FCount - 1] += FFFTCount - FBandCounts.Sum();
                
                FOutput.SliceCount = FCount;
                FBandCountOut.SliceCount = FCount;
                FLogger.Log(LogType.Debug, "hi tty!");
            }
      
            //if the size of the slices should normalazed we do this here
            
            int pos = 0;

            for (int i = 0; i < FCount; i++)
            {
                FOutput[i] = FInput.SumRange(pos, FBandCounts[i]);
             
                if (FNormalize[0])
                    FOutput[i] = FOutput[i]/FBandCounts[i];

                FBandCountOut[i] = FBandCounts[i];

                // Bands cover the input back to back.
                pos += FBandCounts[i];
            }
        }
    }

    public static class ArrayExtensions
    {
        public static int Sum(this int[] a)
        {
            int l = a.Length;
            int sum = 0;
            for (int i = 0; i < l; i++)
            {
                sum += a[i];
            }
            return sum;
        }

        public static double SumRange(this ISpread<double> a, int start, int count)
        {
            double sum = 0;

            for (int i = start; i < start + count; i++)
            {
                sum += a[i];
            }

            return sum;
        }
    }
}
