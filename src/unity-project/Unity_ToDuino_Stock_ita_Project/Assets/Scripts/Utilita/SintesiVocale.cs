/*
 * Static wrapper over one Windows SAPI voice from SpeechLib; CreaVoce must run before any other
 * call. Parla queues the text asynchronously and returns at once.
 */
using UnityEngine;

using SpeechLib;

public class SintesiVocale
{
    static SpVoice MiaVoce;


    //-------------------
    public static void CreaVoce()
    {
        MiaVoce = new SpVoiceClass();
    }

    public static void Parla(string TestoDaRiprodurre)
    {
        MiaVoce.Speak(TestoDaRiprodurre, SpeechVoiceSpeakFlags.SVSFlagsAsync);
    }

    public static void SelezionaVoce(SpObjectToken QualeVoce)
    {
        MiaVoce.Voice = QualeVoce;
    }

    public static void ImpostaVelocita(int Velocita)
    {
        // SAPI accepts rates from -10 to 10.
        MiaVoce.Rate = Velocita;
    }

    public static void Pausa()
    {
        MiaVoce.Pause();
    }

    public static void Riprendi()
    {
        MiaVoce.Resume();
    }

    public static void InterrompiRiproduzione()
    {
        try
        {
            // Purging with an empty string stops the current and queued speech; any error is
            // swallowed.
            MiaVoce.Speak("", SpeechVoiceSpeakFlags.SVSFPurgeBeforeSpeak);
        }
        catch
        { }
    }


}
