// Stand-in for the vvvv host's part: loads a plugin, gives it its pins, evaluates it and reads its outputs.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Linq;
using System.Reflection;

using VVVV.Core.Logging;
using VVVV.PluginInterfaces.V2;

namespace VVVV.Core
{
    public class PluginHost
    {
        IPluginEvaluate FPlugin;
        List<(InputAttribute Pin, IHostSpread Spread)> FInputs = new List<(InputAttribute, IHostSpread)>();

        public string Name { get; }
        public List<(string Name, IHostSpread Spread)> Outputs { get; } = new List<(string, IHostSpread)>();

        public PluginHost(string path)
        {
            var type = Assembly.LoadFrom(path).GetTypes().First(t =>
                t.IsDefined(typeof(PluginInfoAttribute)) && typeof(IPluginEvaluate).IsAssignableFrom(t));
            var info = type.GetCustomAttribute<PluginInfoAttribute>();
            Name = info.Name + " (" + info.Category + ")";
            FPlugin = (IPluginEvaluate)Activator.CreateInstance(type);

            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var input = field.GetCustomAttribute<InputAttribute>();
                var output = field.GetCustomAttribute<OutputAttribute>();
                if (input == null && output == null)
                    continue;
                var spread = (IHostSpread)Activator.CreateInstance(typeof(Spread<>).MakeGenericType(field.FieldType.GetGenericArguments()));
                field.SetValue(FPlugin, spread);
                if (input != null)
                    FInputs.Add((input, spread));
                else
                    Outputs.Add((output.Name, spread));
            }

            var container = new CompositionContainer();
            container.ComposeExportedValue<ILogger>(new ConsoleLogger());
            container.SatisfyImportsOnce(FPlugin);
        }

        // Gives each input the values named for it, or its default value, and evaluates the plugin.
        public void Evaluate(IDictionary<string, double[]> values)
        {
            foreach (var (pin, spread) in FInputs)
                spread.Assign(values.TryGetValue(pin.Name, out var given) ? given : new[] { pin.DefaultValue });
            FPlugin.Evaluate(FInputs.Max(i => i.Spread.SliceCount));
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: VVVV <plugin .dll> [\"<Input Pin>=<value>,<value>,...\" ...]");
                return 1;
            }
            var host = new PluginHost(args[0]);
            Console.WriteLine(host.Name);
            host.Evaluate(args.Skip(1).Select(a => a.Split('=', 2)).ToDictionary(p => p[0],
                p => p[1].Split(',', StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()));
            foreach (var (name, spread) in host.Outputs)
                Console.WriteLine(name + ": " + string.Join(", ", spread.Values.Select(v => v.ToString(CultureInfo.InvariantCulture))));
            return 0;
        }
    }
}
