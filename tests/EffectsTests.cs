/*
 * Drives the game through scripted Run sessions and checks its visual and feedback effects: the
 * social-login and share rewards, the customizer changer's particles, the soldering arms, the aim
 * reticle, button images, the positioner, the flash, the experience bar and the store's soft
 * clipping. Each test opens a Run in a using block so it is disposed, sends text commands (wait,
 * click, touch, call, show, facebook) through the constructor or Do, and searches the returned
 * output for logged lines such as "sound: ...". Scene objects are then read through Find and Get,
 * and the saved data through Save.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests
{
	/// <summary>
	/// Shared script for tests that need the running level rather than the menu: six seconds in the
	/// menu, the play click, then five seconds into the level.
	/// </summary>
	static readonly string[] Level = { "wait 6", "click PlayButton", "wait 5" };

	[Fact]
	public void FacebookLoginPaysOnceAndStaysHidden()
	{
		// The bank starts at 500 (as the next test shows), so 700 means the login paid 200; after
		// Restart and a fresh menu wait the reward panel is still hidden, so the paid state
		// outlives the restart.
		using (Run run = new Run("wait 6", "touch FacebookLoginReward/buttonOpenDialog", "facebook login ok"))
		{
			Assert.Equal(700, run.Save.batteryCells);
			Assert.False(run.Find("FacebookLoginReward").activeSelf);
			run.Restart("wait 6");
			Assert.False(run.Find("FacebookLoginReward").activeSelf);
		}
	}

	[Fact]
	public void FacebookPaysOnlyOnSuccessAfterTouch()
	{
		// A login success that arrives before the touch pays nothing, and after the touch a
		// failure logs the cancelled dialog and voids the success that follows it, so the bank
		// stays at 500 and the panel stays shown.
		using (Run run = new Run("wait 6", "facebook login ok", "touch FacebookLoginReward/buttonOpenDialog"))
		{
			Assert.Contains("ERROR: [FACEBOOK] Error with dialog: login cancelled", run.Do("facebook login fail", "facebook login ok"));
			Assert.Equal(500, run.Save.batteryCells);
			Assert.True(run.Find("FacebookLoginReward").activeSelf);
			// Two touches then one success pay once, and a further touch and success pay nothing
			// more: 500 + 100 = 600. Unlike the login panel, the share panel stays shown after
			// paying.
			run.Do("touch FacebookShareReward/buttonOpenDialog", "touch FacebookShareReward/buttonOpenDialog", "facebook share ok", "touch FacebookShareReward/buttonOpenDialog", "facebook share ok");
			Assert.Equal(600, run.Save.batteryCells);
			Assert.True(run.Find("FacebookShareReward").activeSelf);
		}
	}

	[Fact]
	public void CustomizerChangerHitsFloorMovesSparksAndTakesEndPose()
	{
		using (Run run = new Run(Level))
		{
			CustomizerChangerEffects changer = run.Get<CustomizerChangerEffects>("CustomizerChanger");
			ParticleSystem up = changer.upParticles.GetComponent<ParticleSystem>();
			int hits = 0;
			// Counts HitFloorEvent raises so the test can check that one HitFloor call raises it
			// exactly once.
			changer.HitFloorEvent += () => hits++;
			Assert.False(changer.hitFloor.activeSelf);
			Assert.Contains("sound: touchFloorAudio", run.Do("call CustomizerChanger CustomizerChangerEffects.HitFloor"));
			Assert.Equal(1, hits);
			Assert.True(changer.hitFloor.activeSelf && changer.hitFloor.GetComponent<ParticleSystem>().isPlaying);
			List<float> xs = new List<float>();
			// Thirty samples 0.2 s apart, six seconds in all; the sparks must sit at more than one
			// x and each x must equal some spawn point's x, so they jump between spawn points
			// rather than sliding.
			for (int i = 0; i < 30; i++)
			{
				run.Do("wait 0.2");
				xs.Add(changer.sparks.transform.position.x);
			}
			Assert.True(changer.sparks.isPlaying && xs.Distinct().Count() > 1);
			Assert.All(xs, x => Assert.Contains(changer.sparksSpawnPoints, p => p.position.x == x));
			// After StopChangingParticles the sparks keep their last x through two more seconds
			// while the up particles go on playing.
			run.Do("call CustomizerChanger CustomizerChangerEffects.StopChangingParticles");
			float stopped = changer.sparks.transform.position.x;
			run.Do("wait 2");
			Assert.Equal(stopped, changer.sparks.transform.position.x);
			Assert.True(up.isPlaying);
			// StartParticles shows and plays the enableCustomizer particles and stops the up
			// particles; StopUpParticles then stops the enableCustomizer ones.
			run.Do("call CustomizerChanger CustomizerChangerEffects.StartParticles");
			Assert.True(changer.enableCustomizer.activeSelf && changer.enableCustomizer.GetComponent<ParticleSystem>().isPlaying && !up.isPlaying);
			run.Do("call CustomizerChanger CustomizerChangerEffects.StopUpParticles");
			Assert.False(changer.enableCustomizer.GetComponent<ParticleSystem>().isPlaying);
			// The changer must end at local y = -2, compared to three decimals.
			Assert.Equal(-2f, changer.transform.localPosition.y, 3);
		}
	}

	[Fact]
	public void ArmsSolderAndMoveWithPitch()
	{
		using (Run run = new Run("wait 6"))
		{
			// StartSoldering on the left arm logs sparksSound and starts both its Sparks particles
			// and its SparkLight animation.
			Assert.Contains("sound: sparksSound", run.Do("call ArmLeft MehcanicalArms.StartSoldering"));
			Assert.True(run.Get<ParticleSystem>("ArmLeft/Sparks").isPlaying && run.Get<Animation>("ArmLeft/SparkLight").isPlaying);
			List<float> pitches = new List<float>();
			for (int i = 0; i < 5; i++)
			{
				Assert.Contains("sound: mechanicSounds", run.Do("call ArmRight MehcanicalArms.MechanicMovement"));
				// The pitch is read back from the show output and parsed with the invariant
				// culture, so a decimal point parses the same on any machine.
				pitches.Add(float.Parse(Regex.Match(run.Do("show ArmRight"), "ArmRight .*pitch=([0-9.]+)").Groups[1].Value, CultureInfo.InvariantCulture));
			}
			// Five MechanicMovement calls must each log mechanicSounds and give a pitch in
			// 0.8..1.4, and not all five pitches may be equal.
			Assert.All(pitches, p => Assert.InRange(p, 0.8f, 1.4f));
			Assert.True(pitches.Distinct().Count() > 1);
		}
	}

	[Fact]
	public void AimReticleFollowsPulsesAndDropsOnKill()
	{
		using (Run run = new Run(Level))
		{
			Transform aim = run.Find("AimReticle").transform;
			run.Do("call AimReticle AimReticle.SetTargetToFollow Enemy");
			List<float> scales = new List<float>();
			// Twelve samples 0.03 s apart cover 0.36 s; the scale must dip to at most 0.5 but stay
			// above 0 and also reach exactly 1, which catches the pulse.
			for (int i = 0; i < 12; i++)
			{
				run.Do("wait 0.03");
				scales.Add(aim.localScale.x);
			}
			Assert.True(scales.Min() <= 0.5f && scales.Min() > 0f && scales.Max() == 1f);
			// Moving the enemy to (5, 1, 20) must bring the reticle to exactly that point within
			// 0.1 s.
			run.Find("Enemy").transform.position = new Vector3(5f, 1f, 20f);
			run.Do("wait 0.1");
			Assert.Equal(new Vector3(5f, 1f, 20f), aim.position);
			// Killing the followed enemy, with a null argument, hides the reticle at once.
			run.Do("call Enemy LifeModule.Kill null");
			Assert.False(aim.gameObject.activeSelf);
		}
	}

	[Fact]
	public void AimReticleDropsInactiveTarget()
	{
		using (Run run = new Run(Level))
		{
			run.Do("call AimReticle AimReticle.SetTargetToFollow Enemy");
			// A deactivated target is dropped within 0.1 s and the reticle hides.
			run.Find("Enemy").SetActive(false);
			run.Do("wait 0.1");
			Assert.False(run.Find("AimReticle").activeSelf);
		}
	}

	[Fact]
	public void ButtonImageSwapsOrLogsMissingImage()
	{
		using (Run run = new Run("wait 6"))
		{
			// Startup must not log the null-image message, so SoundToggle's images are all
			// assigned.
			Assert.DoesNotContain("ONE OR MORE IMAGE ARE NULL", run.Output);
			Image sound = run.Get<Image>("SoundToggle");
			Assert.Equal("SoundOn", sound.sprite.name);
			run.Do("click SoundToggle");
			Assert.Equal("SoundOff", sound.sprite.name);
			run.Do("click SoundToggle");
			Assert.Equal("SoundOn", sound.sprite.name);
			// MusicToggle lacks an image, so its click logs the null-image message and its sprite
			// stays MusicOn.
			Assert.Contains("ONE OR MORE IMAGE ARE NULL", run.Do("click MusicToggle"));
			Assert.Equal("MusicOn", run.Get<Image>("MusicToggle").sprite.name);
			// Calling ChangeButtonImage with null logs the assign message and leaves the sound
			// sprite as it was.
			Assert.Contains("ASSIGN THE IMAGE UI COMPONENT", run.Do("call SoundToggle ButtonEffects.ChangeButtonImage null"));
			Assert.Equal("SoundOn", sound.sprite.name);
			// the saved sound state shows again at the next start
			run.Do("click SoundToggle");
			run.Restart("wait 6");
			Assert.Contains("SoundToggle sprite=SoundOff [toggle off]", run.Do("show SoundToggle"));
		}
	}

	[Fact]
	public void PositionerFollowsWithOffset()
	{
		using (Run run = new Run(Level))
		{
			// The player at (4, 1, 7) puts the marker at (4, 3, 7), two units higher, pitched down
			// 30 degrees, compared to two decimals.
			run.Find("Player").transform.position = new Vector3(4f, 1f, 7f);
			run.Do("wait 0.1");
			Assert.Equal(new Vector3(4f, 3f, 7f), run.Find("PlayerMarker").transform.position);
			Assert.Equal(30f, run.Find("PlayerMarker").transform.eulerAngles.x, 2);
		}
	}

	[Fact]
	public void FlashShowsForItsTimeAndRestarts()
	{
		using (Run run = new Run(Level))
		{
			Renderer flash = run.Get<Renderer>("ShieldFlash");
			Assert.False(flash.enabled);
			// A second Activate 1 at 0.5 s restarts the one-second time: at 1.3 s (0.5 + 0.8) the
			// flash is still on, though the first activation alone would have ended at 1.0.
			run.Do("call ShieldFlash FlashFeedback.Activate 1", "wait 0.5", "call ShieldFlash FlashFeedback.Activate 1", "wait 0.8");
			Assert.True(flash.enabled);
			// At 1.7 s, past the restarted end at 1.5, the flash is off.
			run.Do("wait 0.4");
			Assert.False(flash.enabled);
		}
	}

	[Fact]
	public void ExperienceBarWidthAndParticles()
	{
		using (Run run = new Run("wait 6", "call ExperienceBar ExperienceBar.SetPercentage 0.25"))
		{
			exSpriteBorder fill = run.Get<exSpriteBorder>("ExperienceBar/Fill");
			GameObject particles = run.Find("ExperienceBar/Particles");
			// 0.25 gives width 50 and 0.5 gives 100, so the full bar is 200 wide; the particles
			// show only after the 0.5 call, having emitted 4, and sit 90 to the right of the fill.
			Assert.Equal(50f, fill.width);
			Assert.False(particles.activeSelf);
			run.Do("call ExperienceBar ExperienceBar.SetPercentage 0.5");
			Assert.Equal(100f, fill.width);
			Assert.True(particles.activeSelf);
			Assert.Equal(4, particles.GetComponent<ParticleSystem>().emitted);
			Assert.Equal(90f, particles.transform.position.x - fill.transform.position.x, 3);
		}
	}

	[Fact]
	public void ExperienceBarClampsPercentage()
	{
		// 1.5 clamps to the full width 200 without showing the particles, and -1 clamps to 0.
		using (Run run = new Run("wait 6", "call ExperienceBar ExperienceBar.SetPercentage 1.5"))
		{
			exSpriteBorder fill = run.Get<exSpriteBorder>("ExperienceBar/Fill");
			Assert.Equal(200f, fill.width);
			Assert.False(run.Find("ExperienceBar/Particles").activeSelf);
			run.Do("call ExperienceBar ExperienceBar.SetPercentage -1");
			Assert.Equal(0f, fill.width);
		}
	}

	[Fact]
	public void SoftClipGivesSharedClippingCopies()
	{
		using (Run run = new Run("wait 6"))
		{
			// Item0 and Item1 must share the same Card material object, so the clipping copy is
			// made once per source material; Item2 keeps its own Badge material.
			Material card = run.Get<Renderer>("Item0").sharedMaterial;
			Assert.Same(card, run.Get<Renderer>("Item1").sharedMaterial);
			Assert.Equal("Badge", run.Get<Renderer>("Item2").sharedMaterial.name);
			Assert.Equal("Card", card.name);
			// The card's shader becomes the ex2D clipping variant and the price text gets the text
			// clipping shader; _ClipRect starts at (2, 1, 100, 100).
			Assert.Equal("ex2D/Alpha Blended (Clipping)", card.shader.name);
			Assert.Equal("Bravo/Text Shader/Text Clipping", run.Get<Renderer>("Price").sharedMaterial.shader.name);
			Assert.Equal(new Vector4(2f, 1f, 100f, 100f), card.GetVector("_ClipRect"));
		}
	}

	[Fact]
	public void SoftClipAgainKeepsTextClippingAndSharing()
	{
		using (Run run = new Run("wait 6"))
		{
			Assert.Contains("Item0 material=ffffff shader=ex2D/Alpha Blended (Clipping) clip=(2, 1, 100, 100)", run.Do("show StoreClip"));
			// Moving StoreClip to (5, 3, 0) and calling UpdateClip turns the first two _ClipRect
			// values into 5 and 3 on both the sprite and the text, while the last two stay 100.
			string moved = run.Do("call StoreClip Transform.set_position 5,3,0", "call StoreClip CustomSoftClip.UpdateClip", "show StoreClip");
			Assert.Contains("Item0 material=ffffff shader=ex2D/Alpha Blended (Clipping) clip=(5, 3, 100, 100)", moved);
			Assert.Contains("Price material=ffffff shader=Bravo/Text Shader/Text Clipping clip=(5, 3, 100, 100)", moved);
			Assert.Same(run.Get<Renderer>("Item0").sharedMaterial, run.Get<Renderer>("Item1").sharedMaterial);
			Assert.Equal("Bravo/Text Shader/Text Clipping", run.Get<Renderer>("Price").sharedMaterial.shader.name);
			// an entry inside another and a renderer without material
			run.Get<CustomSoftClip>("StoreClip").objectsToClip = new[] { run.Find("StoreItems"), run.Find("Item0") };
			run.Get<Renderer>("Item2").sharedMaterial = null;
			// With Item0 listed twice, on its own and inside StoreItems, and Item2 stripped of its
			// material, a further move and UpdateClip must log no error and still clip the text at
			// (6, 3, 100, 100).
			string again = run.Do("call StoreClip Transform.set_position 6,3,0", "call StoreClip CustomSoftClip.UpdateClip", "show StoreClip");
			Assert.DoesNotContain("error:", again);
			Assert.Contains("Price material=ffffff shader=Bravo/Text Shader/Text Clipping clip=(6, 3, 100, 100)", again);
		}
	}
}
