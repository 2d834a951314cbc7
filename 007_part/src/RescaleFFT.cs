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

        #endregion fields & pins

        //called when data for any output pin is requested
        public void Evaluate(int SpreadMax)
        {
            FCount = FSpreadCount[0];

            FOutput.SliceCount = FSpreadCount[0];

            for (int i = 0; i < SpreadMax; i++)
            {
                FOutput[i] = FInput[i] * 2;
            }
        } //END of evaluate node

    }// END of main ValueRescaleFFTNode class
} // END of VVVV.Nodes namespace
