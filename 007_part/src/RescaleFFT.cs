/*
 * Groups consecutive FFT bins into bands whose widths grow with the square of the band index, and
 * outputs each band's summed value. The band widths are cached in FBandCounts. They are rebuilt
 * only when the requested spread count or the input length changes. Each evaluation then walks the
 * input once using those widths.
 */
using System;
using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VColor;
using VVVV.Utils.VMath;

using VVVV.Core.Logging;
using System.ComponentModel.Composition;

namespace VVVV.Nodes
{
	#region PluginInfo

	[PluginInfo(Name = "RescaleFFT", Category = "Value", Help = "Rescales the linear FFT bands to a log scale", Tags = "")]

    #endregion PluginInfo

    public class ValueRescaleFFTNode : IPluginEvaluate
    {
        #region fields & pins

        [Input("FFT Input")]
        ISpread<double> FInput;

        [Input("Spread Count", DefaultValue = 16, IsSingle = true)]
        ISpread<int> FSpreadCount;

        [Output("Output")]
        ISpread<double> FOutput;

        [Import]
        ILogger FLogger;

        private int FCount;

        private int FFFTCount;

        private int[] FBandCounts;

        #endregion fields & pins

        //called when data for any output pin is requested
        public void Evaluate(int SpreadMax)
        {
            if (FSpreadCount[0] != FCount || FFFTCount != FInput.SliceCount)
            {
                FFFTCount = FInput.SliceCount;
                // The number of bands is capped at half the number of FFT slices.
                FCount = Math.Min(FSpreadCount[0], FFFTCount / 2);
                FBandCounts = new int[FCount];

                for (int i = 1; i <= FCount; i++)
                {
                    FBandCounts[i - 1] = i * i;
                }

                // For example, 512 bins and 4 bands give squares 1, 4, 9, 16 (sum 30), so scale is
                // 512/30.
                double scale = FFFTCount / (double)FBandCounts.Sum();

                for (int i = 0; i < FCount; i++)
                {
                    // Continuing the example, the rounded widths are 17, 68, 154 and 273, and
                    // every band gets at least one bin.
                    FBandCounts[i] = (int)Math.Max(Math.Round(FBandCounts[i] * scale), 1);
                }

                // The last band absorbs any rounding difference, so the widths total the input
                // length. The check skips this when there are no bands.
                if (FCount > 0)
                    FBandCounts[FCount - 1] += FFFTCount - FBandCounts.Sum();
            }

            FOutput.SliceCount = FCount;

            // The start index carries across bands, so each band consumes the next run of bins in
            // order.
            int start = 0;
            for (int i = 0; i < FCount; i++)
            {
                FOutput[i] = 0;
                for (int j = 0; j < FBandCounts[i]; j++)
                    FOutput[i] += FInput[start++];
            }
        } //END of evaluate node

    }// END of main ValueRescaleFFTNode class
} // END of VVVV.Nodes namespace
