// Stand-in semplice per la sintesi vocale di Windows (SAPI, interop SpeechLib): qui non c'è né SAPI né un
// dispositivo audio. Solo ciò che Utilita/SintesiVocale.cs chiama: Speak scrive sulla console, su una riga,
// il testo che direbbe; Pause trattiene ciò che viene dopo fino a Resume.
using System;
using System.Collections.Generic;

namespace SpeechLib
{
    [Flags]
    public enum SpeechVoiceSpeakFlags
    {
        SVSFDefault = 0,
        SVSFlagsAsync = 1,
        SVSFPurgeBeforeSpeak = 2
    }

    //----------
    public class SpObjectToken
    {
    }

    //----------
    public interface SpVoice
    {
        SpObjectToken Voice { get; set; }
        int Rate { get; set; }
        int Speak(string Text, SpeechVoiceSpeakFlags Flags);
        void Pause();
        void Resume();
    }

    //----------
    public class SpVoiceClass : SpVoice
    {
        bool inPausa;
        List<string> trattenuti = new List<string>();

        public SpObjectToken Voice { get; set; }
        public int Rate { get; set; }

        //----------
        public int Speak(string Text, SpeechVoiceSpeakFlags Flags)
        {
            if ((Flags & SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak) != 0)
            {
                trattenuti.Clear();
            }
            if (!string.IsNullOrEmpty(Text))
            {
                trattenuti.Add(Text);
            }
            if (!inPausa)
            {
                Scrivi();
            }
            // Always returns 0 here, whereas SAPI's Speak returns the stream number of the queued
            // text.
            return 0;
        }

        //----------
        public void Pause()
        {
            inPausa = true;
        }

        //----------
        public void Resume()
        {
            inPausa = false;
            Scrivi();
        }

        //----------
        void Scrivi()
        {
            foreach (string testo in trattenuti)
            {
                Console.WriteLine("[voce] " + testo);
            }
            trattenuti.Clear();
        }
    }
}
