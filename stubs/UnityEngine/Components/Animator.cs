// Stand-in for UnityEngine's Animator (engine stand-in; parameters, triggers and played states recorded, no clips).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        // No state machine consumes triggers, so a set trigger stays set, as it would in Unity; latest last.
        readonly List<string> triggers = new List<string>();
        string playedState;

        public void Play(string stateName) { playedState = stateName; }

        public void SetTrigger(string name) { triggers.Remove(name); triggers.Add(name); }

        public void SetBool(string name, bool value) { parameters[name] = value; }

        public void SetInteger(string name, int value) { parameters[name] = value; }

        internal override string ShowState() =>
            "anim" + (playedState != null ? " state=" + playedState : "")
            + (parameters.Count > 0 ? " params{" + string.Join(",", parameters.Select(p => p.Key + "=" + p.Value)) + "}" : "")
            + (triggers.Count > 0 ? " triggers=[" + string.Join(",", triggers) + "]" : "")
            + ComponentShow.Off(this);
    }
}
