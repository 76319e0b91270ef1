namespace ContentGen
{
    /// <summary>Placeholder sounds: short silence, 16-bit mono PCM, as SoundEffectReader reads it.</summary>
    public static class Sounds
    {
        const int SampleRate = 22050;
        const int DurationMs = 200;

        public static void SaveSilence(string path)
        {
            int samples = SampleRate * DurationMs / 1000;
            var xnb = new XnbWriter();
            var w = xnb.Body;
            xnb.WriteObjectHeader(XnbWriter.SoundEffectReader);

            // WAVEFORMATEX
            w.Write(18);
            w.Write((short)1);              // wFormatTag: PCM
            w.Write((short)1);              // nChannels
            w.Write(SampleRate);            // nSamplesPerSec
            w.Write(SampleRate * 2);        // nAvgBytesPerSec
            w.Write((short)2);              // nBlockAlign
            w.Write((short)16);             // wBitsPerSample
            w.Write((short)0);              // cbSize

            w.Write(samples * 2);           // data size
            w.Write(new byte[samples * 2]); // silence
            w.Write(0);                     // loop start
            w.Write(samples);               // loop length
            w.Write(DurationMs);            // duration
            xnb.Save(path);
        }
    }
}
