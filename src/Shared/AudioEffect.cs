/*
 * Plays numbered variants of one sound in rotation: each call advances instance_number from 1 up
 * to max_instance, then wraps back to 1. With sound "hit" and max 3, successive calls play hit1,
 * hit2, hit3, hit1.
 */
using Microsoft.Xna.Framework.Audio;

namespace Shared
{
    class AudioEffect
    {
        string sound_name;
        int max_instance;
        int instance_number;

        public AudioEffect(string _sound, int _max_instance)
        {
            sound_name = _sound;
            max_instance = _max_instance;
        }

        public void PlaySound()
        {
            if (instance_number < max_instance)
            {
                instance_number++;
            }
            else
            {
                instance_number = 1;
            }

            AudioManager.PlaySound(sound_name + instance_number);
        }
    }
}
