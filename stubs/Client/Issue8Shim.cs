// TEMPORARY, for branch issue13 only: stands for issue 8's stubs/Client/Audio.cs (RaAudio: the
// engine's audio), whose members the meeting toolbar calls, so that this branch builds alone.
// DELETE THIS FILE AT THE MERGE with issue 8 (and make issue 8's RaAudio partial).
namespace GalroLio.Common
{
    public partial class RaAudio
    {
        public static RaAudio Instance { get; } = new RaAudio();
        public int Volume { get; set; } = 100;
    }
}
