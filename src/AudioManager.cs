using System;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Survives scene loads; LevelManager instantiates a prefab only when none exists, which keeps a
/// single instance.
/// </summary>
public class AudioManager:Singleton<AudioManager>{
	public AudioSource clickAudioSource;
	public AudioSource success1AudioSource;
	public AudioSource success2AudioSource;
    public AudioSource bombAudioSource;

    private void Start(){
        DontDestroyOnLoad(this.gameObject);
    }

	public void Init(){
		//Cuando estoy activado desde el principio, lo utilizo para la música de fondo
		CheckAudio();
		// Background music is the AudioSource on this object itself, started after mute state is
		// applied so it does not play audibly when muted.
		this.GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Chequea las preferencias de audio
	/// </summary>
	public void CheckAudio(){
		if(!User.ConfigAudioPreference){
			AudioSource[] hijas = GetComponentsInChildren<AudioSource>();
			foreach(AudioSource hija in hijas){
				hija.mute = true;
            }
        }else{
			AudioSource[] hijas = GetComponentsInChildren<AudioSource>();
			foreach(AudioSource hija in hijas){
				hija.mute = false;
			}
		}
	}

	/// <summary>
	/// Apaga el audio del juego
	/// </summary>
	public void Mute(){
        //Guardo estas preferencias

		User.ConfigAudioPreference = false;
        Storage.SaveUser();

        AudioSource[] hijas = GetComponentsInChildren<AudioSource>();
        foreach(AudioSource hija in hijas){
            hija.mute = true;
        }
	}

	/// <summary>
	/// Enciende el audio del juego
	/// </summary>
	public void Play(){
		//Guardo estas preferencias
        User.ConfigAudioPreference = true;
		Storage.SaveUser();

        AudioSource[] hijas = GetComponentsInChildren<AudioSource>();
        foreach(AudioSource hija in hijas){
			hija.mute = false;
		}
	}

	/// <summary>
	/// Hacer click
	/// </summary>
	public void Click(){
		if(clickAudioSource != null){
			clickAudioSource.PlayOneShot(clickAudioSource.clip);
        }
	}

	/// <summary>
	/// Sonido de éxito 1
	/// </summary>
	public void Success1(){

		if(success1AudioSource != null){
			success1AudioSource.PlayOneShot(success1AudioSource.clip);
        }
	}

	/// <summary>
	/// Sonido de éxito 2
	/// </summary>
	public void Success2(){
		if(success2AudioSource != null){
			success2AudioSource.PlayOneShot(success2AudioSource.clip);
        }
	}

	/// <summary>
	/// Range(0,2) with ints excludes 2, so each success sound has a one-in-two chance.
	/// </summary>
	public void RandomSuccess(){
		if(UnityEngine.Random.Range(0,2) == 0){
			Success1();
		}else{
			Success2();
		}
	}

    /// <summary>
    /// Sonido de Bomba
    /// </summary>
    public void Bomb(){
        if(bombAudioSource != null){
            bombAudioSource.PlayOneShot(bombAudioSource.clip);
		}
    }
}
