/*
 * Keeps every sound effect and song in static dictionaries keyed by alias. Each is loaded once
 * from the content pipeline under the Sound/ folder and then played, stopped, paused or resumed by
 * alias from anywhere in the game. LoadSounds and LoadMusic must run before playback, since
 * unknown aliases silently do nothing or return null. Effects loaded under several aliases of one
 * asset get separate SoundEffectInstance objects, and PlayEffect rotates through them so one
 * effect can overlap itself. The one-argument PlaySound, ReturnSoundState and the music players
 * check MainPage.settingArray: index 0 gates effects and index 1 gates music, and only a value of
 * 0 allows playback.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Shared
{
    public class AudioManager
    {

        #region Fields

        //where the sounds are located.
        static readonly string soundAssetLocation = "Sound/";

        //the audio engine
        public static Dictionary<string, SoundEffectInstance> soundBank = new Dictionary<string, SoundEffectInstance>();
        /// <summary>
        /// Songs all play through the single MediaPlayer, so only one sounds at a time. This
        /// dictionary only maps aliases to loaded songs.
        /// </summary>
        public static Dictionary<string, Song> musicBank = new Dictionary<string, Song>();
        /// <summary>
        /// The instance exists only to serve the indexer; every other member is static.
        /// </summary>
        static AudioManager audioManager = new AudioManager();

        #endregion

        #region Properties

        public static AudioManager Instance
        {
            get { return audioManager; }
        }

        #endregion

        #region Load Sound Methods

        public static void LoadSound(string contentName, string alias, ContentManager contentManager)
        {
            // The instance is created before the duplicate check, so a repeated alias discards the
            // new instance and keeps the first one.
            SoundEffectInstance m_sound_inst = contentManager.Load<SoundEffect>(soundAssetLocation + contentName).CreateInstance();
            if (!soundBank.ContainsKey(alias))
                soundBank.Add(alias, m_sound_inst);
        }


        public static void LoadSong(string contentName, string alias, ContentManager contentManager)
        {
            Song song = contentManager.Load<Song>(soundAssetLocation + contentName);
            if (!musicBank.ContainsKey(alias))
                musicBank.Add(alias, song);
        }

        #endregion

        public static void LoadSounds(ContentManager contentManager)
        {
            // Where PlayEffect should rotate, aliases follow the base, base1, base2 pattern, as
            // with swap, swap1 and swap2. Each alias is a separate instance of the same asset.
            LoadSound("star", "complete_star_1", contentManager);
            LoadSound("star", "complete_star_2", contentManager);
            LoadSound("star", "complete_star_3", contentManager);


            LoadSound("btn", "click", contentManager);

            LoadSound("notswap", "swap", contentManager);
            LoadSound("notswap", "swap1", contentManager);
            LoadSound("notswap", "swap2", contentManager);

            LoadSound("rolling", "rolling", contentManager);
            LoadSound("coin", "coin1", contentManager);
            LoadSound("coin", "coin2", contentManager);
            LoadSound("coin", "coin3", contentManager);

            LoadSound("complete", "complete", contentManager);
            LoadSound("levelstart", "levelstart", contentManager);
            LoadSound("complete_level", "complete_level", contentManager);
            LoadSound("portal", "portal", contentManager);
            LoadSound("undo", "undo", contentManager);

            LoadSound("rotate", "rotate", contentManager);

            LoadSound("fail", "fail", contentManager);
            LoadSound("wood_fall", "wood_fall", contentManager);

        }

        public static void LoadMusic(ContentManager contentManager)
        {
            LoadSong("bg", "bg", contentManager);
        }

        #region Get Methods
        /// <summary>
        /// Returns null for an unknown alias, so callers must check the result before using the
        /// instance.
        /// </summary>
        public SoundEffectInstance this[string soundName]
        {
            get
            {
                if (soundBank.ContainsKey(soundName))
                {
                    return soundBank[soundName];
                }
                return null;
            }
        }

        #endregion

        #region Play Methods

        public static void PlaySound(string soundName)
        {
            // Only this overload checks settingArray[0]. The looped and volume overloads play
            // regardless of it.
            if (MainPage.settingArray[0] == 0)
            {
                if (soundBank.ContainsKey(soundName))
                {
                    soundBank[soundName].Play();
                }
            }
        }

        public static void PlaySound(string soundName, bool isLooped)
        {
            if (soundBank.ContainsKey(soundName))
            {
                // Looping is stored on the instance, so it persists for later plays made through
                // other overloads.
                if (soundBank[soundName].IsLooped != isLooped)
                {
                    soundBank[soundName].IsLooped = isLooped;
                }
                soundBank[soundName].Play();
            }
        }

        public static bool ReturnSoundState(string soundName)
        {
            // Returns false when effects are disabled by settingArray[0] or the alias is missing,
            // even if the instance is playing.
            if (MainPage.settingArray[0] == 0)
            {
                if (soundBank.ContainsKey(soundName))
                {
                    if (soundBank[soundName].State == SoundState.Playing)
                        return true;
                    else
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks the first idle instance among base, base1 and base2. For swap: if swap and swap1
        /// are playing and swap2 is idle, swap2 plays. If all three are playing, the base alias is
        /// played again. With effects disabled every check is false, and the final PlaySound also
        /// does nothing.
        /// </summary>
        public static void PlayEffect(string effectName)
        {
            if (ReturnSoundState(effectName))
            {
                if (ReturnSoundState(effectName + "1"))
                {
                    if (ReturnSoundState(effectName + "2"))
                    {
                        PlaySound(effectName);
                    }
                    else
                    {
                        PlaySound(effectName + "2");
                    }
                }
                else
                {
                    PlaySound(effectName + "1");
                }
            }
            else
            {
                PlaySound(effectName);
            }
        }

        public static void PlaySound(string soundName, bool isLooped, float volume)
        {
            if (soundBank.ContainsKey(soundName))
            {
                if (soundBank[soundName].IsLooped != isLooped)
                {
                    soundBank[soundName].IsLooped = isLooped;
                }
                // The volume stays on the instance, so later plays through other overloads reuse
                // it.
                soundBank[soundName].Volume = volume;
                soundBank[soundName].Play();
            }
        }

        #endregion

        #region Stop Methods

        public static void StopSound(string soundName)
        {
            if (soundBank.ContainsKey(soundName))
            {
                soundBank[soundName].Stop();
            }
        }

        public static void StopSounds()
        {
            // Instances that are already stopped are skipped.
            foreach (SoundEffectInstance it in soundBank.Values)
            {
                if (it.State != SoundState.Stopped)
                {
                    it.Stop();
                }
            }
        }

        #endregion

        #region Pause/Resume Methods
        public static void PauseResumeSounds(bool resumeSounds)
        {
            // Resuming targets paused instances and pausing targets playing ones, so stopped
            // sounds are never started by a resume.
            SoundState state = resumeSounds ? SoundState.Paused : SoundState.Playing;
            foreach (SoundEffectInstance it in soundBank.Values)
            {
                if (it.State == state)
                {
                    if (resumeSounds)
                    {
                        it.Resume();
                    }
                    else
                    {
                        it.Pause();
                    }
                }
            }

        }

        #endregion

        #region Play Methods

        public static void PlayMusic(string musicSoundName, bool isRepeat)
        {
            if (MainPage.settingArray[1] == 0)
            {
                // When the user's own music holds the player, the game leaves it alone.
                if (!MediaPlayer.GameHasControl)
                {
                    return;
                }

                if (musicBank.ContainsKey(musicSoundName))
                {
                    // The current song is stopped first so the new one replaces it.
                    if (MediaPlayer.State != MediaState.Stopped)
                    {
                        MediaPlayer.Stop();
                    }
                    try
                    {
                        // Failures from the media player are caught and ignored, leaving music off
                        // rather than crashing the game.
                        MediaPlayer.Play(musicBank[musicSoundName]);
                        MediaPlayer.IsRepeating = isRepeat;
                        // Volume is fixed at 0.5 here. PlayBackgroundMusic keeps whatever volume
                        // was last set.
                        MediaPlayer.Volume = 0.5f;
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            }
        }

        public static void PlayBackgroundMusic(string musicSoundName, bool isRepeat)
        {
            // Uses the same gating and replacement as PlayMusic, but does not touch
            // MediaPlayer.Volume.
            if (MainPage.settingArray[1] == 0)
            {
                if (!MediaPlayer.GameHasControl)
                {
                    return;
                }

                if (musicBank.ContainsKey(musicSoundName))
                {
                    if (MediaPlayer.State != MediaState.Stopped)
                    {
                        MediaPlayer.Stop();
                    }
                    try
                    {
                        MediaPlayer.Play(musicBank[musicSoundName]);
                        MediaPlayer.IsRepeating = isRepeat;
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            }
        }

        #endregion

        #region Pause/Resume...Stop Game Methods

        public static void StopMusic()
        {
            // Stopping ignores settingArray[1], so music can always be stopped while the game
            // controls the player.
            if (!MediaPlayer.GameHasControl)
            {
                return;
            }

            if (MediaPlayer.State != MediaState.Stopped)
            {
                MediaPlayer.Stop();
            }
        }

        #endregion
    }
}
