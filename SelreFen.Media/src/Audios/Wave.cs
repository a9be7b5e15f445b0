// Stand-in for the device's sound output: the wave file plays through System.Media.SoundPlayer,
// which Mono sends to ALSA (and to a silent device where the machine has no sound card).
using System.IO;
using System.Media;

namespace SelreFen.Media.Audios
{
    /// <summary>
    /// A wave file read into memory once and played asynchronously on each PlaySound.
    /// </summary>
    public class Wave : IAudio
    {
        private SoundPlayer _player;

        /// <summary>
        /// A missing or unreadable file throws here, so callers can skip a sound that fails to load.
        /// </summary>
        public Wave(string fileName)
        {
            _player = new SoundPlayer(new MemoryStream(File.ReadAllBytes(fileName)));
            _player.Load();
        }

        public void PlaySound()
        {
            _player.Play();
        }
    }
}
