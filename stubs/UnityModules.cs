// Stand-in for the Unity modules and packages the scripts use beside UnityEngine: scene loading,
// the audio mixer, pointer events, URP's Light2D and TextMeshPro's text. Each holds the values set
// on it; SceneManager hands the scene to load to the host, which builds it (see Engine.Frame).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static string next;
        public static Action<string> builder;   // the host's: builds the named scene's objects

        // The scene's objects go at the end of the frame, then the named scene is built.
        public static void LoadScene(string sceneName) { next = sceneName; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> parameters = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.UI { }

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Component
    {
        public Color color = new Color(1, 1, 1, 1);
        public float intensity = 1;
    }
}

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text = "";
        public float fontSize = 36;
        public Color faceColor = new Color(1, 1, 1, 1);
        public void SetText(string sourceText, bool syncTextInputBox = true) { text = sourceText; }
    }
}
