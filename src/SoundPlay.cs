using UnityEngine;

/// <summary>
/// Music on one source, effects on the other; every call does nothing without an instance.
/// </summary>
public class SoundPlay : MonoBehaviour
{
	static SoundPlay instance;

	public AudioSource music;
	public AudioSource effect;
	public AudioClip click;
	public AudioClip eat;
	public AudioClip fuck;
	public AudioClip background;
	public AudioClip moveMountain;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		Background();
	}

	public static void Click()
	{
		if (instance != null)
			instance.effect.PlayOneShot(instance.click);
	}

	public static void Eat()
	{
		if (instance != null)
			instance.effect.PlayOneShot(instance.eat);
	}

	public static void Fuck()
	{
		if (instance != null)
			instance.effect.PlayOneShot(instance.fuck);
	}

	public static void Background()
	{
		if (instance != null)
			instance.PlayMusic(instance.background);
	}

	public static void MoveMoutain()
	{
		if (instance != null)
			instance.PlayMusic(instance.moveMountain);
	}

	public static void Stop()
	{
		if (instance != null)
			instance.music.Stop();
	}

	/// <summary>
	/// The clip already playing goes on.
	/// </summary>
	void PlayMusic(AudioClip clip)
	{
		if (music.clip == clip && music.isPlaying)
			return;
		music.clip = clip;
		music.Play();
	}
}
