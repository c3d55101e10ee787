/*
 * Checks two scene scripts frame by frame: a barrel that explodes only on its second bullet hit,
 * and a dust strip that sizes itself to an orthographic camera and scrolls its texture.
 */
using EngineHost;
using UnityEngine;
using Xunit;

public class BuildTests : SceneTest
{
	[Fact]
	public void W3_BarrelExplodesOnSecondBulletOnly ()
	{
		GameObject barrel = Make ("Barrel");
		AudioSource sound = Add<AudioSource> (barrel);
		sound.clip = new AudioClip { length = 1 };
		Explosion explosion = Add<Explosion> (barrel);
		GameObject withBody = Make ("Piece1", barrel), without = Make ("Piece2", barrel);
		withBody.transform.localPosition = new Vector3 (1, 0, 0);
		without.transform.localPosition = new Vector3 (-1, 0, 0);
		Add<Rigidbody> (withBody).isKinematic = true;
		explosion.explosionParticles = new[] { withBody, without };
		explosion.fire = Make ("Fire", barrel);
		explosion.fire.SetActive (false);
		explosion.force = 10;
		Collider bullet = Add<BoxCollider> (Make ("Bullet"));
		bullet.tag = "Bullet";
		Host.Frame ();

		// The first hit is only counted: no sound, no body added to the second piece, and the fire
		// stays off.
		barrel.SendMessage ("OnTriggerEnter", bullet);
		Assert.False (sound.isPlaying);
		Assert.Null (without.rigidbody);
		Assert.False (explosion.fire.activeSelf);

		barrel.SendMessage ("OnTriggerEnter", bullet);
		Assert.True (sound.isPlaying);
		Assert.True (explosion.fire.activeSelf);
		// Both pieces are pushed away from the barrel by force 10: the piece at x 1 gets +10 along
		// x and the one at x -1 gets -10, whether it had a kinematic body or none.
		Assert.False (withBody.rigidbody.isKinematic);
		Assert.False (without.rigidbody.isKinematic);
		Assert.Equal (10, withBody.rigidbody.velocity.x, 3);
		Assert.Equal (-10, without.rigidbody.velocity.x, 3);

		// Once the one-second clip has ended, a third hit starts no new sound.
		Host.Seconds (2);
		barrel.SendMessage ("OnTriggerEnter", bullet);
		Assert.False (sound.isPlaying);
	}

	[Fact]
	public void R7_DustStripFollowsOrthographicCamera ()
	{
		Host.Reset (800, 500);
		UnityEngine.Camera cam = Add<UnityEngine.Camera> (Make ("Main Camera"));
		cam.orthographic = true;
		cam.orthographicSize = 10;
		GameObject strip = Make ("Dust");
		Add<MeshRenderer> (strip);
		DustAnim dust = Add<DustAnim> (strip);
		dust.cam = cam;
		Host.Frame ();
		Assert.Equal (2.1f, strip.transform.localScale.z, 4);
		// The width 3.36 is the height 2.1 times 1.6, which is 800 divided by 500 as passed to
		// Reset.
		Assert.Equal (3.36f, strip.transform.localScale.x, 4);
		Host.Frames (49);
		// After 50 frames in all, the texture offset has reached 0.06.
		Assert.Equal (0.06f, strip.renderer.material.mainTextureOffset.x, 4);
	}
}
