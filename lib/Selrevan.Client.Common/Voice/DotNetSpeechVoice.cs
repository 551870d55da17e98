using System;
using System.Runtime.CompilerServices;
using System.Speech.Synthesis;
using Selrevan.Client.Common.Log;

namespace Selrevan.Client.Common.Voice
{
    /// <summary>
    /// The speech device for spoken prompts; a machine without speech support gets an instance without one.
    /// </summary>
    public sealed class DotNetSpeechVoice
    {
        private static readonly object syncRoot = new object();
        private static DotNetSpeechVoice instance;
        private readonly IDisposable synthesizer;

        private DotNetSpeechVoice()
        {
            try
            {
                synthesizer = CreateSynthesizer();
            }
            catch (Exception ex)
            {
                WinLog.WriteError("Speech synthesis is not available: " + ex.Message);
            }
        }

        public static DotNetSpeechVoice Instance
        {
            get
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new DotNetSpeechVoice();
                    }
                    return instance;
                }
            }
        }

        // Kept in its own method so that a missing System.Speech fails inside the try above.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IDisposable CreateSynthesizer()
        {
            SpeechSynthesizer speechSynthesizer = new SpeechSynthesizer();
            speechSynthesizer.SetOutputToDefaultAudioDevice();
            return speechSynthesizer;
        }
    }
}
