// Stand-in for FMOD for Unity (FMODUnity with FMOD.Studio). There is no sound device: starting
// an event prints its path, the object it is attached to, its parameters and the master bus
// volume.
using System.Collections.Generic;
using System.Linq;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public struct EventReference
    {
        public string Path;
    }

    public static class RuntimeManager
    {
        static readonly Dictionary<string, Bus> buses = new Dictionary<string, Bus>();

        public static EventInstance CreateInstance(EventReference eventReference) => new EventInstance(eventReference.Path);

        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, bool nonRigidbodyVelocity = false) => instance.attached = transform;

        public static Bus GetBus(string path) => buses.TryGetValue(path, out var bus) ? bus : buses[path] = new Bus();
    }
}

namespace FMOD.Studio
{
    public class EventInstance
    {
        readonly string path;
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        internal Transform attached;

        internal EventInstance(string path) { this.path = path; }

        public void setParameterByName(string name, float value, bool ignoreseekspeed = false) => parameters[name] = value;

        /// <summary>
        /// This stub only logs the path, attached object, parameters and master volume, whereas
        /// FMOD plays the event.
        /// </summary>
        public void start() => Debug.Log($"FMOD {path} on {(attached ? attached.name : "nothing")}"
            + string.Concat(parameters.Select(p => $", {p.Key} {p.Value}")) + $", volume {FMODUnity.RuntimeManager.GetBus("bus:/").volume:F2}");

        /// <summary>
        /// This is empty in this stub, whereas FMOD frees the instance once it has stopped.
        /// </summary>
        public void release() { }
    }

    public class Bus
    {
        internal float volume = 1;
        public void setVolume(float volume) => this.volume = volume;
    }
}
