using System.Collections;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    #region SOUND ID
    //для быстрого обращения к звукам
    public static int SOUND_ID_SWIPE;
    /// <summary>
    /// Each id is an index into sounds, or -1 if no sound has that name; every handler ignores -1.
    /// </summary>
    public static int SOUND_ID_LOSE;
    public static int SOUND_ID_CLICK;
    public static int SOUND_ID_ARROW_CLICK;
    public static int SOUND_ID_BUY_CLICK;
    public static int SOUND_ID_STAR_SHOW;
    public static int SOUND_ID_PULSE;
    public static int SOUND_ID_GAME_START;
    public static int SOUND_ID_R;
    public static int SOUND_ID_U;
    public static int SOUND_ID_N;
    public static int SOUND_ID_SWIPE_MENU;
    public static int SOUND_ID_STAR_LOSE;
    public static int SOUND_ID_BUY_ERROR;
    public static int SOUND_ID_SKIN_CHANGE;
    public static int SOUND_ID_NEW_LINE;
    #endregion
    #region VARIABLES
    public static AudioManager Instance; //то что дает этому объекту стать единственным в памяти

    public static bool soundON = true;

    public static float musicVolume = 0.1f; //0..1 where 1 - max
    public static float SFXVolume = 1f;

    private static int lastPlayedID = -1;
    private static string lastPlayedName = string.Empty;

    [SerializeField] private bool needDontDestroy; //должно ли существовать при переходе на другие сцены
    private AudioSource music;
    [SerializeField] private Sound[] sounds;
    #endregion

    #region BASIC
    void Awake() //Событие, которое происходит при создании объекта
    {
        //назначаем данный объект единственным объектом на сцене
        if (Instance == null)
        {
            Instance = this;
            // Only the surviving instance takes the AudioSource; a duplicate is destroyed before
            // it can use music.
            music = GetComponent<AudioSource>();
            if (needDontDestroy)
            {
                DontDestroyOnLoad(gameObject); //данный объект не будет уничтожаться при переходе между уровнями
            }
        }
        else
        {
            Destroy(gameObject); //если объект уже есть, удаляем новый
        }
    }

    private void Start()
    {
        for (int i = 0; i < sounds.Length; i++)
        {
            var _go = new GameObject("Sound_" + sounds[i].name);
            _go.transform.SetParent(transform);
            // Each sound gets its own child AudioSource, so sounds can play, loop and stop
            // independently of each other and of the music.
            sounds[i].SetSource(_go.AddComponent<AudioSource>()); //new sound source for each sound
            sounds[i].Volume = SFXVolume;
        }
        if (music != null)
        {
            NormilizeMusicVolume();
        }

        // Ids are filled in Start, after SetSource has lowercased every name, so a lookup before
        // Start returns -1 or a stale value.
        SOUND_ID_CLICK = GetSoundIDByName("Click");
        SOUND_ID_SWIPE = GetSoundIDByName("Swipe");
        SOUND_ID_LOSE = GetSoundIDByName("Lose");
        SOUND_ID_ARROW_CLICK = GetSoundIDByName("ArrowClick");
        SOUND_ID_BUY_CLICK = GetSoundIDByName("Buy");
        SOUND_ID_STAR_SHOW = GetSoundIDByName("StarShow");
        SOUND_ID_PULSE = GetSoundIDByName("Pulse");
        SOUND_ID_GAME_START = GetSoundIDByName("GameStart");
        SOUND_ID_R = GetSoundIDByName("R");
        SOUND_ID_U = GetSoundIDByName("U");
        SOUND_ID_N = GetSoundIDByName("N");
        SOUND_ID_SWIPE_MENU = GetSoundIDByName("SwipeMenu");
        SOUND_ID_STAR_LOSE = GetSoundIDByName("StarLose");
        SOUND_ID_BUY_ERROR = GetSoundIDByName("BuyError");
        SOUND_ID_SKIN_CHANGE = GetSoundIDByName("SkinChange");
        SOUND_ID_NEW_LINE = GetSoundIDByName("NewLine");

        // With sound off the whole manager is disabled, including music and coroutines.
        gameObject.SetActive(soundON);
    }
    #endregion

    #region LOGIC
    public void NormilizeMusicVolume()
    {
        music.volume = musicVolume;
    }

    /// <summary>
    /// Ставит на паузу или возобновляет проигрывание музыки
    /// </summary>
    /// <param name="_isPause">true to pause</param>
    public void ChangeMusicState(bool _isPause)
    {
        if (_isPause)
        {
            music.Pause();
        }
        else
        {
            music.UnPause();
        }
    }

    #region CALLERS(play sound by name)
    public void PlaySound(string _name)
    {
        if (!soundON) return;
        PlaySound(GetSoundIDByName(_name));
    }

    public void PlaySoundShot(string _name) //play one_shot sound
    {
        if (!soundON) return;
        PlaySoundShot(GetSoundIDByName(_name));
    }

    public void PlaySoundDelayed(string _name, float _delay) //play one_shot sound with delay
    {
        if (!soundON) return;
        PlaySoundDelayed(GetSoundIDByName(_name), _delay);
    }
    /// <summary>
    /// Задает непрерывное проигрывание между PlaySound и StopSound
    /// </summary>
    /// <param name="_name">название звука</param>
    /// <param name="_loop">следует ли оставить</param>
    public void SetLoop(string _name, bool _loop)
    {
        if (!soundON) return;
        SetLoop(GetSoundIDByName(_name), _loop);
    }

    public void StopSound(string _name)
    {
        if (!soundON) return;
        StopSound(GetSoundIDByName(_name));
    }
    #endregion

    #region SOUND HANDLER(play pr stop sound)
    public void PlaySound(int _id) //play looped sound by id
    {
        if(soundON && _id >= 0 && _id < sounds.Length)
            sounds[_id].Play();
    }

    public void PlaySoundShot(int _id) //play one_shot sound by id
    {
        if (soundON && _id >= 0 && _id < sounds.Length)
            sounds[_id].PlayShot();
    }

    public void PlaySoundDelayed(int _id, float _delay) //play one_shot sound by id with delay
    {
        if (soundON && _id >= 0 && _id < sounds.Length)
        {
            // A one-shot sound uses the source's own delay. A looped sound is instead replayed by
            // a coroutine once per delay, until its loop is cleared.
            if (!sounds[_id].Looped)
            {
                sounds[_id].PlayDelayed(_delay);
            }
            else
            {
                StartCoroutine(PlayDelayedLoopIE(_id, _delay));
            }
        }
    }
    /// <summary>
    /// Определяет непрерывное проигрывание между PlaySound и StopSound
    /// </summary>
    /// <param name="_id">id</param>
    /// <param name="_loop">следует ли оставить</param>
    public void SetLoop(int _id, bool _loop)
    {
        if (soundON && _id >= 0 && _id < sounds.Length)
        {
            sounds[_id].SetLoop(_loop);
        }
    }

    public void StopSound(int _id)
    {
        if (soundON && _id >= 0 && _id < sounds.Length)
        {
            sounds[_id].Stop();
            // Stopping a looped sound restores its source loop flag, which PlayDelayedLoopIE had
            // cleared. StopAllCoroutines also ends every other delayed loop still running, so
            // their flags are restored too.
            if (sounds[_id].Looped)
            {
                sounds[_id].SetSourceLoop(true);
                StopAllCoroutines();
                for (int i = 0; i < sounds.Length; i++)
                {
                    sounds[i].SetSourceLoop(sounds[i].Looped);
                }
            }
        }
    }
    #endregion

    public int GetSoundIDByName(string _name) //search for sound to do not call it in update
    {
        // Stored names are lowercased in SetSource, so lookups are case-insensitive.
        _name = _name.ToLower();
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].name == _name)
            {
                return i; //return id
            }
        }
        return -1; //if sound not found
    }

    /// <summary>
    /// Ставит на паузу (или возобновляет) все (даже закоцикленные) звуки
    /// </summary>
    /// <param name="_isPause">true to pause</param>
    public void SetStateAllSounds(bool _isPause)
    {
        for (int i = 0; i < sounds.Length; i++)
        {
            sounds[i].ChangeState(_isPause);
        }
    }

    public void StopAllSounds()
    {
        for (int i = 0; i < sounds.Length; i++)
        {
            StopSound(i);
        }
    }

    #region CONTROLLING PLAYING
    /// <summary>
    /// The sound switch: turns every sound off or on, as Start does, and saves the choice.
    /// </summary>
    public void SwitchSound()
    {
        soundON = !soundON;
        SwipeMusic(!soundON);
        gameObject.SetActive(soundON);
        SaveManager.SaveMain();
    }

    /// <summary>
    /// Выключает или включает музыку
    /// </summary>
    /// <param name="_isDown">true to off</param>
    public void SwipeMusic(bool _isDown)
    {
        if (_isDown)
        {
            music.volume = 0;
        }
        else
        {
            NormilizeMusicVolume();
        }
    }
    #endregion
    #endregion

    #region ENUMERATORS
    private IEnumerator PlayDelayedLoopIE(int _soundID, float _delay)
    {
        // Turns the source loop off so each PlayShot sounds once per period and does not also loop
        // on its own.
        sounds[_soundID].SetSourceLoop(false);
        var _wfs = new WaitForSeconds(_delay);
        yield return _wfs;
        // Looped is cleared through SetLoop(false), which ends this loop after the current wait.
        while (sounds[_soundID].Looped)
        {
            sounds[_soundID].PlayShot();
            yield return _wfs;
        }
        sounds[_soundID].SetSourceLoop(sounds[_soundID].Looped);
    }
    #endregion
}


/// <summary>
/// Sound is a struct, so it must be changed through sounds[i]; a copy taken into a local would drop
/// the source assignment.
/// </summary>
[System.Serializable] //позволяет изменить класс и задать его поля в визуальном редакторе
public struct Sound
{
    public string name;
    public AudioClip clip;

    private AudioSource source;

    public float Volume
    {
        get
        {
            return source.volume;
        }
        set
        {
            source.volume = value;
        }
    }

    public bool IsPlaying
    {
        get
        {
            return source.isPlaying;
        }
    }

    public bool Looped { get; private set; }

    #region LOGIC
    public void SetSource(AudioSource _source)
    {
        name = name.ToLower();
        source = _source;
        source.clip = clip;
        source.playOnAwake = false;
    }

    public void Play() //play "looped" sound
    {
        source.Play();
    }

    public void PlayShot() //play one-shot sound
    {
        source.PlayOneShot(clip);
    }

    public void PlayDelayed(float _delay)
    {
        source.PlayDelayed(_delay);
    }

    public void Stop()
    {
        source.Stop();
    }

    public void SetLoop(bool _loop)
    {
        // Looped remembers the wanted looping, while source.loop can be switched off for a while
        // by PlayDelayedLoopIE.
        source.loop = Looped = _loop;
    }

    public void SetSourceLoop(bool _loop)
    {
        source.loop = _loop;
    }

    public void ChangeState(bool _isPause)
    {
        if (_isPause)
        {
            source.Pause();
        }
        else
        {
            source.UnPause();
        }
    }
    #endregion
}
