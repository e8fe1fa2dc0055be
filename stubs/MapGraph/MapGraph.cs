// Stand-in for the "Map Graph" map-generation asset (not the real asset): only what the game's scripts and the host example use.
using System;
using System.Collections.Generic;
using System.Reflection;
using InsaneScatterbrain.MapGraph;
using UnityEngine;

namespace InsaneScatterbrain.DataStructures
{
    /// <summary>Two values in order; equal when both First and Second are equal.</summary>
    public sealed class Pair<T> : IEquatable<Pair<T>>
    {
        public T First { get; }
        public T Second { get; }

        public Pair(T first, T second)
        {
            First = first;
            Second = second;
        }

        public bool Equals(Pair<T> other)
        {
            if (ReferenceEquals(other, null)) return false;
            return EqualityComparer<T>.Default.Equals(First, other.First)
                && EqualityComparer<T>.Default.Equals(Second, other.Second);
        }

        public override bool Equals(object obj) { return Equals(obj as Pair<T>); }
        public override int GetHashCode() { return HashCode.Combine(First, Second); }
    }
}

namespace InsaneScatterbrain.MapGraph
{
    public interface IInstanceProvider
    {
        T Get<T>() where T : new();
    }

    /// <summary>The provider the runner hands its nodes: every Get returns a new instance.</summary>
    public sealed class NewInstanceProvider : IInstanceProvider
    {
        public T Get<T>() where T : new() { return new T(); }
    }
}

namespace InsaneScatterbrain.ScriptGraph
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ScriptNodeAttribute : Attribute
    {
        public ScriptNodeAttribute(string name, string category, bool isSingleton = false) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class InPortAttribute : Attribute
    {
        public readonly string Name;

        public InPortAttribute(string name, Type type, bool isConnectionRequired = false) { Name = name; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class OutPortAttribute : Attribute
    {
        public readonly string Name;

        public OutPortAttribute(string name, Type type) { Name = name; }
    }

    /// <summary>A node's output: the function that gives its value once the node has set it.</summary>
    public sealed class OutPort
    {
        private Func<object> getter;

        public void Set<T>(Func<T> get) { getter = () => get(); }

        public T Get<T>() { return (T)getter(); }
    }

    /// <summary>A node's input: gives the value of the out port it is connected to.</summary>
    public sealed class InPort
    {
        private OutPort from;

        public void Connect(OutPort outPort) { from = outPort; }

        public T Get<T>() { return from.Get<T>(); }
    }

    public abstract class ProcessorNode
    {
        private readonly Dictionary<string, InPort> inPorts = new Dictionary<string, InPort>();
        private readonly Dictionary<string, OutPort> outPorts = new Dictionary<string, OutPort>();
        private object[] services;

        public IReadOnlyDictionary<string, InPort> InPorts { get { return inPorts; } }
        public IReadOnlyDictionary<string, OutPort> OutPorts { get { return outPorts; } }

        /// <summary>Creates a port for every field that carries a port attribute and stores it there.</summary>
        protected ProcessorNode()
        {
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                string inName = field.GetCustomAttribute<InPortAttribute>()?.Name, outName = field.GetCustomAttribute<OutPortAttribute>()?.Name;
                if (inName != null)
                {
                    field.SetValue(this, inPorts[inName] = new InPort());
                }
                if (outName != null)
                {
                    field.SetValue(this, outPorts[outName] = new OutPort());
                }
            }
        }

        protected abstract void OnProcess();

        /// <summary>A service the runner hands the node while it is processed: an IInstanceProvider or a System.Random.</summary>
        protected T Get<T>()
        {
            foreach (object service in services)
            {
                if (service is T typed) return typed;
            }
            throw new InvalidOperationException("No " + typeof(T).Name + " service.");
        }

        public void Process(IInstanceProvider instanceProvider, System.Random random)
        {
            services = new object[] { instanceProvider, random };
            OnProcess();
        }
    }

    /// <summary>
    /// Runs a graph: the host fills Nodes (in processing order, ports connected) and OutputParameters.
    /// RunAsync only asks for a run; the runner's Update performs it on a later frame and raises OnProcessed.
    /// </summary>
    public class ScriptGraphRunner : MonoBehaviour
    {
        public List<ProcessorNode> Nodes = new List<ProcessorNode>();
        public Dictionary<string, OutPort> OutputParameters = new Dictionary<string, OutPort>();

        public event Action<IReadOnlyDictionary<string, object>> OnProcessed;

        private int? staticSeed, runSeed;
        private bool runPending;
        private int requestFrame;

        /// <summary>Every later run uses this seed, so it produces the same results.</summary>
        public void SetStaticSeed(int seed) { staticSeed = seed; }

        public void RunAsync()
        {
            runPending = true;
            requestFrame = Host.FrameCount;
            runSeed = staticSeed;
        }

        // Runs on a later frame than the one that asked, with the seed set when it asked; handlers
        // that subscribe in between still hear of it.
        private void Update()
        {
            if (!runPending || Host.FrameCount <= requestFrame) return;
            runPending = false;
            System.Random random = runSeed.HasValue ? new System.Random(runSeed.Value) : new System.Random();
            foreach (ProcessorNode node in Nodes)
            {
                node.Process(new NewInstanceProvider(), random);
            }
            var result = new Dictionary<string, object>();
            foreach (KeyValuePair<string, OutPort> parameter in OutputParameters)
            {
                result[parameter.Key] = parameter.Value.Get<object>();
            }
            OnProcessed?.Invoke(result);
        }
    }
}
