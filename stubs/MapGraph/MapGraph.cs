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

        public static bool operator ==(Pair<T> a, Pair<T> b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(Pair<T> a, Pair<T> b) { return !(a == b); }

        public override string ToString() { return "(" + First + ", " + Second + ")"; }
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
        public string Name { get; }
        public string Category { get; }
        public bool IsSingleton { get; }

        public ScriptNodeAttribute(string name, string category, bool isSingleton = false)
        {
            Name = name;
            Category = category;
            IsSingleton = isSingleton;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class InPortAttribute : Attribute
    {
        public string Name { get; }
        public Type Type { get; }
        public bool IsConnectionRequired { get; }

        public InPortAttribute(string name, Type type, bool isConnectionRequired = false)
        {
            Name = name;
            Type = type;
            IsConnectionRequired = isConnectionRequired;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class OutPortAttribute : Attribute
    {
        public string Name { get; }
        public Type Type { get; }

        public OutPortAttribute(string name, Type type)
        {
            Name = name;
            Type = type;
        }
    }

    /// <summary>A node's output: holds the function that gives its value once the node has set it.</summary>
    public sealed class OutPort
    {
        private Func<object> getter;

        public string Name { get; }
        public bool HasValue { get { return getter != null; } }

        public OutPort(string name) { Name = name; }

        public void Set<T>(Func<T> get)
        {
            if (get == null) throw new ArgumentNullException(nameof(get));
            getter = () => get();
        }

        /// <summary>The value; throws when nothing was set or it is not a T.</summary>
        public T Get<T>()
        {
            if (getter == null) throw new InvalidOperationException("Out port \"" + Name + "\" has no value: its node has not set it.");
            object value = getter();
            if (value is T typed) return typed;
            if (value == null && default(T) == null) return default(T);
            throw new InvalidCastException("Out port \"" + Name + "\" holds " + value?.GetType().Name + ", not " + typeof(T).Name + ".");
        }
    }

    /// <summary>A node's input: gives the value of the out port it is connected to.</summary>
    public sealed class InPort
    {
        public string Name { get; }
        public OutPort ConnectedOutPort { get; private set; }
        public bool IsConnected { get { return ConnectedOutPort != null; } }

        public InPort(string name) { Name = name; }

        public void Connect(OutPort from)
        {
            ConnectedOutPort = from ?? throw new ArgumentNullException(nameof(from));
        }

        /// <summary>The connected out port's value; throws when not connected.</summary>
        public T Get<T>()
        {
            if (ConnectedOutPort == null) throw new InvalidOperationException("In port \"" + Name + "\" is not connected.");
            return ConnectedOutPort.Get<T>();
        }
    }

    public abstract class ProcessorNode
    {
        private readonly Dictionary<string, InPort> inPorts = new Dictionary<string, InPort>();
        private readonly Dictionary<string, OutPort> outPorts = new Dictionary<string, OutPort>();
        private object[] services;

        public IReadOnlyDictionary<string, InPort> InPorts { get { return inPorts; } }
        public IReadOnlyDictionary<string, OutPort> OutPorts { get { return outPorts; } }

        /// <summary>Creates a port for every instance field carrying InPort/OutPort attributes and stores it into that field.</summary>
        protected ProcessorNode()
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = GetType(); type != null && type != typeof(ProcessorNode); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    InPortAttribute inAttribute = field.GetCustomAttribute<InPortAttribute>();
                    if (inAttribute != null)
                    {
                        InPort port = new InPort(inAttribute.Name);
                        if (inPorts.ContainsKey(port.Name)) throw new InvalidOperationException(type.Name + ": duplicate in port \"" + port.Name + "\".");
                        inPorts.Add(port.Name, port);
                        field.SetValue(this, port);
                    }
                    OutPortAttribute outAttribute = field.GetCustomAttribute<OutPortAttribute>();
                    if (outAttribute != null)
                    {
                        OutPort port = new OutPort(outAttribute.Name);
                        if (outPorts.ContainsKey(port.Name)) throw new InvalidOperationException(type.Name + ": duplicate out port \"" + port.Name + "\".");
                        outPorts.Add(port.Name, port);
                        field.SetValue(this, port);
                    }
                }
            }
        }

        protected abstract void OnProcess();

        /// <summary>A service handed over for the current Process call (IInstanceProvider or System.Random).</summary>
        protected T Get<T>()
        {
            if (services != null)
            {
                foreach (object service in services)
                {
                    if (service is T typed) return typed;
                }
            }
            throw new InvalidOperationException(GetType().Name + ": no " + typeof(T).Name + " service; Get works only while the node is processed.");
        }

        /// <summary>Processes the node with the given services (what the runner does for each node).</summary>
        public void Process(IInstanceProvider instanceProvider, System.Random random)
        {
            if (instanceProvider == null) throw new ArgumentNullException(nameof(instanceProvider));
            if (random == null) throw new ArgumentNullException(nameof(random));
            services = new object[] { instanceProvider, random };
            try
            {
                OnProcess();
            }
            finally
            {
                services = null;
            }
        }
    }

    /// <summary>
    /// Runs a graph: the host fills Nodes (in processing order, ports already connected) and OutputParameters.
    /// RunAsync only asks for a run; the runner's Update performs it on a later frame and raises OnProcessed.
    /// </summary>
    public class ScriptGraphRunner : MonoBehaviour
    {
        public List<ProcessorNode> Nodes = new List<ProcessorNode>();
        public Dictionary<string, OutPort> OutputParameters = new Dictionary<string, OutPort>();

        public event Action<IReadOnlyDictionary<string, object>> OnProcessed;

        private int? staticSeed;
        private bool runPending;
        private int requestFrame;

        /// <summary>Every later run uses this seed, so it produces the same results.</summary>
        public void SetStaticSeed(int seed) { staticSeed = seed; }

        /// <summary>Asks for a run; repeated requests before it happens make one run.</summary>
        public void RunAsync()
        {
            if (runPending) return;
            runPending = true;
            requestFrame = Host.FrameCount;
        }

        // The run happens in the first Update of a frame after the one RunAsync was called in, so
        // Start methods of that frame can still subscribe or set the seed.
        private void Update()
        {
            if (!runPending || Host.FrameCount <= requestFrame) return;
            runPending = false;

            System.Random random = staticSeed.HasValue ? new System.Random(staticSeed.Value) : new System.Random();
            IInstanceProvider instanceProvider = new NewInstanceProvider();
            foreach (ProcessorNode node in Nodes.ToArray())
            {
                node.Process(instanceProvider, random);
            }

            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach (KeyValuePair<string, OutPort> parameter in OutputParameters)
            {
                result[parameter.Key] = parameter.Value.Get<object>();
            }
            OnProcessed?.Invoke(result);
        }
    }
}
