// Stand-in for the Unity engine: scripts with their messages, coroutines and Invoke, and the frame loop that
// Unity runs, which the start program and the tests drive one frame a call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        internal bool started;

        // Runs the coroutine to its first yield at once; the frame loop resumes it.
        public void StartCoroutine(IEnumerator routine)
        {
            Routine coroutine = new Routine { owner = this, steps = routine };
            if (coroutine.next())
                Engine.routines.Add(coroutine);
        }

        public void Invoke(string methodName, float time) => StartCoroutine(invokeCo(methodName, time));

        IEnumerator invokeCo(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            send(methodName);
        }

        // Calls a message such as Start or Update, private or not, where the script has it.
        internal void send(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    class Routine
    {
        internal MonoBehaviour owner;
        internal IEnumerator steps;
        int frame;
        float at;

        // A yield resumes in a later frame: the next one for null, the first at or after its time for WaitForSeconds.
        internal bool due => Time.frameCount > frame && Time.time >= at;

        // Runs to the next yield; false once the coroutine has ended.
        internal bool next()
        {
            if (!steps.MoveNext())
                return false;
            frame = Time.frameCount;
            at = Time.time + ((steps.Current as WaitForSeconds)?.seconds ?? 0);
            return true;
        }
    }

    public static class Engine
    {
        internal static List<Routine> routines = new List<Routine>();

        // Unloads the running scene, as loading another one in Unity does.
        public static void NewScene()
        {
            foreach (GameObject obj in GameObject.scene.ToArray())
                Object.Destroy(obj);
        }

        // One frame of 1/60 s of game time: Start where due, Update on every live script, the due Invokes and
        // coroutines, then the clock moves on. It doesn't wait; the caller sets the pace.
        public static void RunFrame()
        {
            Input.next();
            MonoBehaviour[] scripts = GameObject.scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                script.send("Start");
            }
            foreach (MonoBehaviour script in scripts.Where(s => !s.destroyed))
                script.send("Update");
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.owner.destroyed || routine.due && !routine.next())
                    routines.Remove(routine);
            }
            Time.frameCount++;
            // Game time moves a fixed 1/60 s a frame here; in Unity, Time.deltaTime follows the
            // real frame time.
            Time.time += Time.timeScale / 60;
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;

        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        Space = 32
    }

    public static class Input
    {
        static HashSet<KeyCode> handedIn = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();

        // Hands in a key press, as the keyboard does: GetKeyDown sees it in the next frame.
        public static void Press(KeyCode key) => handedIn.Add(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void next()
        {
            down = handedIn;
            handedIn = new HashSet<KeyCode>();
        }
    }
}
