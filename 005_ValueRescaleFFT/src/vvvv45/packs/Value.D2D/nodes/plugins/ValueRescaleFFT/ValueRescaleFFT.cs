/*
 * Sums runs of consecutive input slices into fewer bands whose widths grow quadratically. Widths
 * are cached and rebuilt only when the count or input length changes.
 */
using System;
using System.ComponentModel.Composition;

using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VMath;

using VVVV.Core.Logging;

namespace VVVV.Nodes
{
	#region PluginInfo
	[PluginInfo(Name = "RescaleFFT", Category = "Value", Help = "Rescales the linear FFT bands to a log scale", Tags = "")]
	#endregion PluginInfo
	public class ValueRescaleFFTNode : IPluginEvaluate
	{
		[Input("FFT Input")]
		private ISpread<double> FInput;

		[Input("Spread Count", DefaultValue = 16.0, IsSingle = true)]
		private ISpread<int> FSpreadCount;

		[Output("Output")]
		private ISpread<double> FOutput;

		[Import]
		private ILogger FLogger;

		private int FCount;
		private int FFFTCount;
		private int[] FBandCounts;
		
		public void Evaluate(int SpreadMax)
		{
			if (FSpreadCount[0] != FCount || FFFTCount != FInput.SliceCount)
			{
				FFFTCount = FInput.SliceCount;
				// The band count is capped at half the input length, so 16 requested with 20
				// slices gives 10 bands.
				FCount = Math.Min(FSpreadCount[0], FFFTCount / 2);
				FBandCounts = new int[FCount];
				for (int i=1; i<=FCount; i++)
				{
					FBandCounts[i-1] = i * i;
				}
				// With 32 slices and 4 bands, widths 1,4,9,16 times 32/30 round to 1,4,10,17.
				double scale = FFFTCount / (double)SumArray(FBandCounts);
				for (int i=0; i<FCount; i++)
				{
					FBandCounts[i] = (int)Math.Max(Math.Round(FBandCounts[i] * scale), 1);
				}
				if (FCount > 0)
					FBandCounts[FCount-1] += FFFTCount - SumArray(FBandCounts);
			}
			FOutput.SliceCount = FCount;

			// start is never reset, so each band reads the slices right after the previous band.
			int start = 0;
			for (int i=0; i<FCount; i++)
			{
				FOutput[i] = 0;
				for (int j=0; j<FBandCounts[i]; j++)
					FOutput[i] += FInput[start++];
			}
		}
		private int SumArray(int[] a)
		{
			int n = a.Length;
			int sum = 0;
			
			for (int i = 0; i < n; i++)
			{
				 sum = sum + a[i];
			}
			return sum;
		}
	}
}
