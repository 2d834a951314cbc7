/*
 * Groups linear FFT bins into consecutive bands whose widths grow with the square of the band
 * index, and outputs each band's summed value and width. Evaluate rebuilds the cached widths in
 * FBandCounts only when the requested count or the input length changes. Every call then walks the
 * input with SumRange.
 */
#region usings
using System;
using System.ComponentModel.Composition;

using VVVV.PluginInterfaces.V2;

using VVVV.Core.Logging;
#endregion usings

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

		[Output("Band Counts")]
		ISpread<double> FBandCountOut;
		[Import()]
		ILogger FLogger;
		
		int FCount;
		int FFFTCount;
		int[] FBandCounts;
		#endregion fields & pins
		
		
		public void Evaluate(int SpreadMax){
			if(FSpreadCount.IsChanged || FFFTCount != FInput.SliceCount){
				FFFTCount = FInput.SliceCount;
				// Caps bands at half the bins; e.g. 64 bins with 16 requested gives 16 bands.
				FCount = Math.Min(FSpreadCount[0],FFFTCount/2);
				FBandCounts = new int[FCount];
				
				// Get Total Bins to allocate
				// Sum 1^2 -> n^2
				for(int i = 1; i <= FCount; i++){
					FBandCounts[i-1] = i * i;
				}
				
				// Example: 4 bands with 64 bins gives squares 1,4,9,16 summing to 30, so the scale
				// is about 2.133.
				double scale = FFFTCount / (double) FBandCounts.Sum();
				
				for (int i = 0; i < FCount; i++) {
					// Continuing the example, the widths round to 2, 9, 19 and 34, which total 64.
					// The floor of 1 keeps every band at least one bin wide.
					FBandCounts[i] = (int) Math.Max(Math.Round(FBandCounts[i]*scale),1d);
				}
				
				//adjust rounding for simple total
				if (FCount > 0)
					FBandCounts[FCount-1] += FFFTCount - FBandCounts.Sum();
			
			}
			FOutput.SliceCount = FCount;
			FBandCountOut.SliceCount = FCount;
			// Bands are contiguous: each starts where the previous one ended.
			int start = 0;
			for(int i = 0; i < FCount; i++){
				FOutput[i] = FInput.SumRange(start,FBandCounts[i]);
				FBandCountOut[i] = FBandCounts[i];
				start += FBandCounts[i];
			}
		}
	}
	public static class ArrayExtensions
	{
	    /// <summary>
	    /// Sums all the elements in <paramref name="a"/>.
	    /// </summary>
	    public static int Sum(this int[] a)
	    {
			int count = a.Length;
	        int sum = 0;
	        for (int i = 0; i < count; i++)
	            sum += a[i];
	        return sum;
	    }
	    
	    /// <summary>
	    /// Sums <paramref name="count"/> elements in <paramref name="a"/>
	    /// starting at <paramref name="start"/>.
	    /// </summary>
	    public static double SumRange(this ISpread<double> a, int start, int count)
	    {
	        double sum = 0;
	        for (int i = start; i < start + count; i++)
	            sum += a[i];
	        return sum;
	    }
	}

}
