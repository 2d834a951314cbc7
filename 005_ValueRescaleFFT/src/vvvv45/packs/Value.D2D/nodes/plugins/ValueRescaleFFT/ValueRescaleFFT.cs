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
		
		public void Evaluate(int SpreadMax)
		{
			FOutput.SliceCount = FSpreadCount[0];

			for (int i=0; i<SpreadMax; i++)
			{
				FOutput[i] = FInput[i] * 2;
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
