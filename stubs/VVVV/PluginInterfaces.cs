// Stand-in for the types that vvvv (beta) gives its plugins: only the members that these plugins use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VVVV.PluginInterfaces.V1
{
    // vvvv's V1 interfaces: the plugins import the namespace and take nothing from it.
    internal static class V1 { }
}

namespace VVVV.Utils.VColor
{
    // vvvv's colour utilities: imported, nothing taken.
    internal static class VColor { }
}

namespace VVVV.Utils.VMath
{
    // vvvv's math utilities: imported, nothing taken.
    internal static class VMath { }
}

namespace VVVV.Core.Logging
{
    /// <summary>
    /// This stub has only Debug; vvvv's LogType also has Message, Warning and Error.
    /// </summary>
    public enum LogType { Debug }

    public interface ILogger
    {
        void Log(LogType logType, string message);
    }

    // The host's logger: writes each message to the console.
    public class ConsoleLogger : ILogger
    {
        public void Log(LogType logType, string message)
        {
            Console.WriteLine(logType + ": " + message);
        }
    }
}

namespace VVVV.PluginInterfaces.V2
{
    public class PluginInfoAttribute : Attribute
    {
        public string Name { get; set; }
        public string Category { get; set; }
        public string Help { get; set; }
        public string Tags { get; set; }
    }

    public class InputAttribute : Attribute
    {
        public InputAttribute(string name) { Name = name; }
        public string Name { get; }
        public double DefaultValue { get; set; }
        public bool IsSingle { get; set; }
    }

    public class OutputAttribute : Attribute
    {
        public OutputAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public interface IPluginEvaluate
    {
        void Evaluate(int SpreadMax);
    }

    public interface ISpread<T>
    {
        T this[int index] { get; set; }
        int SliceCount { get; set; }
    }

    public interface IDiffSpread<T> : ISpread<T>
    {
        bool IsChanged { get; }
    }

    // How the host reaches a pin's spread whatever its slice type.
    public interface IHostSpread
    {
        int SliceCount { get; }
        double[] Values { get; }
        void Assign(double[] values);
    }

    // The host's spread: slices are indexed cyclically, as vvvv does.
    public class Spread<T> : IDiffSpread<T>, IHostSpread
    {
        List<T> FSlices = new List<T>();
        bool FAssigned;

        public T this[int index]
        {
            get { return FSlices[index % FSlices.Count]; }
            set { FSlices[index % FSlices.Count] = value; }
        }

        public int SliceCount
        {
            get { return FSlices.Count; }
            set
            {
                if (value < FSlices.Count)
                    FSlices.RemoveRange(value, FSlices.Count - value);
                while (FSlices.Count < value)
                    FSlices.Add(default(T));
            }
        }

        public bool IsChanged { get; private set; }

        public double[] Values
        {
            get { return FSlices.Select(s => Convert.ToDouble(s)).ToArray(); }
        }

        // Sets the slices from the host, noting whether they differ from the last ones.
        public void Assign(double[] values)
        {
            var slices = values.Select(v => (T)Convert.ChangeType(v, typeof(T))).ToList();
            IsChanged = !FAssigned || !slices.SequenceEqual(FSlices);
            FAssigned = true;
            FSlices = slices;
        }
    }
}
