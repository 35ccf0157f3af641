/*
 * Plays sounds through System.Media.SoundPlayer, either from a file path or from a CommonSound
 * value mapped to an embedded resource. Both CommonSound overloads skip NonSound, get a player on
 * the matching resource from CommonSoundToByteArray, and dispose it when the using block ends.
 * Play returns once playback starts, while PlaySync blocks until the sound has finished. Several
 * values share one resource; for example, Coarse and Fail both map to Resources.Fail.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
namespace ObveDex.Mobile.App
{ 
 public class SoundService
 {
  public static void Play(string fileName)
  {
   // A null or empty path, or one that does not exist on disk, plays nothing and raises no error,
   // because the existence check runs before any player is built.
   if (!string.IsNullOrEmpty(fileName) && System.IO.File.Exists(fileName))
   {
    var player = new System.Media.SoundPlayer(fileName);
    if (player != null) player.Play();
   }
  }

  public static void Play(Sound.CommonSound commonSound)
  {
   if (commonSound != Sound.CommonSound.NonSound)
   {
    // NonSound is filtered out above; every other value has its sound below.
    using (var soundPlayer = CommonSoundToByteArray(commonSound))
    {
     soundPlayer.Play(); 
    }
   }
  }

  /// <summary>
  /// Use this overload where the next step must wait for the sound, since the calling thread is
  /// held until playback ends.
  /// </summary>
  public static void PlaySync(Sound.CommonSound commonSound)
  {
   if (commonSound != Sound.CommonSound.NonSound)
   {
    using (var soundPlayer = CommonSoundToByteArray(commonSound))
    {
     soundPlayer.PlaySync();
    }
   }
  }

  /// <summary>
  /// Despite the name, this returns a SoundPlayer built on the resource stream. Only NonSound has
  /// no case and returns null, so callers must not pass it.
  /// </summary>
  private static System.Media.SoundPlayer CommonSoundToByteArray(Sound.CommonSound commonSound)
  {
   // Each case wraps a resource in a fresh player, and several cases share a resource:
   // TSC2_AutoLockON and Success both use Resources.Success, and TSC2_SearchCompleted and Caution
   // both use Resources.Attention.
   switch (commonSound)
   {
    case Sound.CommonSound.Pic:
     return new System.Media.SoundPlayer(Resources.Pic);
    case Sound.CommonSound.Tap:
     return new System.Media.SoundPlayer(Resources.Tap);
    case Sound.CommonSound.Fail:
     return new System.Media.SoundPlayer(Resources.Fail);
    case Sound.CommonSound.Measure:
     return new System.Media.SoundPlayer(Resources.pi);
    case Sound.CommonSound.Tilt:
     return new System.Media.SoundPlayer(Resources.tilt);
    case Sound.CommonSound.Stakeout:
     return new System.Media.SoundPlayer(Resources.VeryNear);
    case Sound.CommonSound.TSC2_AutoLockOFF:
     return new System.Media.SoundPlayer(Resources.Spoken_losttarget);
    case Sound.CommonSound.TSC2_AutoLockON:
     return new System.Media.SoundPlayer(Resources.Success);
    case Sound.CommonSound.TSC2_SearchCompleted:
     return new System.Media.SoundPlayer(Resources.Attention);
    case Sound.CommonSound.TSC2_ConnectionCompleted:
     return new System.Media.SoundPlayer(Resources.Connected);
    case Sound.CommonSound.TSC2_AutoFocusStart:
     return new System.Media.SoundPlayer(Resources.AF_Start);
    case Sound.CommonSound.TSC2_AutoFocusCompleted:
     return new System.Media.SoundPlayer(Resources.AF_Completed);
    case Sound.CommonSound.SKY_Chime:
     return new System.Media.SoundPlayer(Resources.SKY_chime);
    case Sound.CommonSound.SKY_End:
     return new System.Media.SoundPlayer(Resources.SKY_end);
    case Sound.CommonSound.SKY_Epo:
     return new System.Media.SoundPlayer(Resources.SKY_epo);
    case Sound.CommonSound.SKY_Rec:
     return new System.Media.SoundPlayer(Resources.SKY_rec);
    case Sound.CommonSound.SKY_Stt:
     return new System.Media.SoundPlayer(Resources.SKY_stt);
    case Sound.CommonSound.SKY_Fix:
     return new System.Media.SoundPlayer(Resources.SKY_fix);
    case Sound.CommonSound.SKY_Float:
     return new System.Media.SoundPlayer(Resources.SKY_flt);
    case Sound.CommonSound.Acceptation:
     return new System.Media.SoundPlayer(Resources.piron);
    case Sound.CommonSound.Decision:
     return new System.Media.SoundPlayer(Resources.Decision);
    case Sound.CommonSound.TiltError:
     return new System.Media.SoundPlayer(Resources.tilterr);
    case Sound.CommonSound.Coarse:
     return new System.Media.SoundPlayer(Resources.Fail);
    case Sound.CommonSound.Caution:
     return new System.Media.SoundPlayer(Resources.Attention);
    case Sound.CommonSound.CommConnecting:
     return new System.Media.SoundPlayer(Resources.SKY_cnt);
    case Sound.CommonSound.Success:
     return new System.Media.SoundPlayer(Resources.Success);
    default:
     return null;
   }
  }
 }
}
