/*
 * Groups the input slices into FCount output bands whose widths grow with the square of the band
 * index, and outputs the sum of the slices in each band. The band widths are cached in
 * FSliceCounts and rebuilt only when the spread count pin changes or the input length changes.
 */
#region usings

using System;
using System.ComponentModel.Composition;
using System.Linq;

using VVVV.Core;
using VVVV.Core.Logging;
using VVVV.PluginInterfaces.V1;
using VVVV.PluginInterfaces.V2;

#endregion

namespace VVVV.Nodes
{
	#region PluginInfo
	[PluginInfo(Name = "RescaleFFT", 
				Category = "Value", 
				Help = "Rescales the linear FFT bands to a log scale", 
				Tags = "")]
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

		//called when data for any output pin is requested
		public void Evaluate(int SpreadMax)
		{
			if (FSpreadCount.IsChanged || FFFTCount != FInput.SliceCount)
			{
				FFFTCount = FInput.SliceCount;
				// Capping the band count at half the input length keeps the scaled widths from
				// being mostly one-slice bands.
				FCount = Math.Min(FSpreadCount[0], FFFTCount/2);

				FSliceCounts = new int[FCount];

				for (int i = 1; i <= FCount; i++)
				{
					FSliceCounts[i-1] = i * i;
				}

				var scale = (double)FFFTCount / FSliceCounts.Sum();

				for (int i = 0; i < FCount; i++)
				{
					// With 16 inputs and 4 bands, the weights 1,4,9,16 sum to 30, the scale is
					// 0.533, and the widths round to 1,2,5,9.
					FSliceCounts[i] = (int)Math.Max(Math.Round(FSliceCounts[i] * scale), 1);
				}

				if (FCount > 0)
					FSliceCounts[FCount - 1] += FFFTCount - FSliceCounts.Sum();
			}

			FOutput.SliceCount = FCount;

			var start = 0;
			for (int i = 0; i < FCount; i++)
			{
				FOutput[i] = 0;
				for (var j = 0; j < FSliceCounts[i]; j++)
					FOutput[i] += FInput[start++];
			}
		}
	}

	public static class ArrayExtensions
	{
		public static int Sum(this int[] a)
		{
			var length = a.Length;
			var sum = 0;

			for(var i = 0; i < length; i++)
			{
				sum += a[i];
			}

			return sum;
		}
	}

}
