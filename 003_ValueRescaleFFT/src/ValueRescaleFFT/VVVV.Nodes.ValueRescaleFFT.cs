/*
 * Sums consecutive slices of an FFT input spread into bands whose widths grow with the square of
 * the band number. Evaluate caches the widths in FSliceCounts and rebuilds them only when the
 * spread count changes or the input length differs from FFFTCount.
 */
#region usings
using System;
using System.ComponentModel.Composition;

using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;
using VVVV.Utils.VColor;
using VVVV.Utils.VMath;

using VVVV.Core.Logging;
#endregion usings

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
		IDiffSpread<int> FSpreadCount;
		
		[Output("Output")]
		ISpread<double> FOutput;
		
		[Import()]
		ILogger FLogger;
		
		int FCount;
		
		int FFFTCount;
		
		int[] FSliceCounts;
		#endregion fields & pins
		
		public void Evaluate(int SpreadMax)
		{
		
			if (FSpreadCount.IsChanged || FFFTCount != FInput.SliceCount)
			{
				FFFTCount = FInput.SliceCount;
				// The band count is capped at half the input length.
				FCount = Math.Min(FSpreadCount[0], FFFTCount / 2);
				
				FSliceCounts = new int[FCount];
				
				for (int i = 1; i <= FCount; i++)
				{
					FSliceCounts[i-1] = i * i;
				}
				
				// For example, with 32 input slices and 4 bands, the squares 1, 4, 9 and 16 sum to
				// 30, and the scale 32/30 gives widths 1, 4, 10 and 17.
				double scale = FFFTCount / (double)FSliceCounts.Sum();
				
				for (int i = 0; i < FCount; i++)
				{
					FSliceCounts[i] = (int)Math.Max(Math.Round(FSliceCounts[i] * scale), 1);
				}
				
				// The last band takes any rounding difference, so the widths add up to the input
				// length.
				if (FCount > 0)
					FSliceCounts[FCount - 1] += FFFTCount - FSliceCounts.Sum();
				
			}

			
			FOutput.SliceCount = FCount;
			
			int start = 0;
			for (int j = 0; j < FCount; j++)
			{
				
				FOutput[j] = 0;
				// start carries over between bands, so each band reads the slices right after the
				// previous band's.
				for (int index = 0; index < FSliceCounts[j]; index++)
					FOutput[j] += FInput[start++];
				
			}
			
		}
	}
	
	public static class ArrayExtensions
	{
		/// <summary>
		/// Adds up every element, and an empty array gives 0.
		/// </summary>
		public static int Sum(this int[] a)
		{
			int n = a.Length;

			int sum = 0;
			for (int index = 0; index < n; index++)
			{
				sum += a[index];
			}

			return sum;
		}
	}
}
