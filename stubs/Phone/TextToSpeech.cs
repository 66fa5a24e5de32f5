// Stand-in for Plugin.TextToSpeech (the speaker): no speaker here, so it records what it was asked to say
// and in which locale. Only the members the app calls.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.TextToSpeech.Abstractions;

namespace Plugin.TextToSpeech.Abstractions
{
    public struct CrossLocale
    {
        public string Language { get; set; }
    }
}

namespace Plugin.TextToSpeech
{
    public class TextToSpeechImplementation
    {
        /// <summary>What was said, with the locale's language (null: the device's).</summary>
        public List<(string Text, string Language)> Spoken { get; } = new List<(string Text, string Language)>();

        public Task Speak(string text, CrossLocale? crossLocale = null)
        {
            lock (Spoken) Spoken.Add((text, crossLocale?.Language));
            return Task.CompletedTask;
        }
    }

    public static class CrossTextToSpeech
    {
        public static TextToSpeechImplementation Current { get; } = new TextToSpeechImplementation();
    }
}
