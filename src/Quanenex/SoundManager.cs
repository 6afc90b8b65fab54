/*
 * Plays sound effects as one-shots on m_SFX, so they can overlap, and keeps music on m_BGM, with
 * each source's mute flag mirrored from GM.Data.SaveData. BGMMuted and SFXMuted read and write the
 * save directly. Start copies them onto the two sources. Each toggle flips the saved flag, applies
 * it to its source, then asks the SoundUI in the scene, if any, to redraw.
 */
using UnityEngine;

namespace Quanenex
{
    /// <summary>
    /// Music and sound effects. The mute states live in the save.
    /// </summary>
    public class SoundManager : BaseClass
    {
        public AudioSource m_SFX;
        public AudioSource m_BGM;

        [Header("Clips")]
        public AudioClip m_Victory;
        public AudioClip m_Lose;
        public AudioClip m_Spawn;
        public AudioClip m_Attack;
        public AudioClip m_Defend;
        public AudioClip m_Retreat;
        public AudioClip m_Click;
        public AudioClip m_Cancel;

        [Header("Icons")]
        public Sprite BGMon;
        public Sprite BGMoff;
        public Sprite SFXon;
        public Sprite SFXoff;

        public bool BGMMuted
        {
            get { return GM.Data.SaveData.bgmMute; }
            set { GM.Data.SaveData.bgmMute = value; }
        }

        public bool SFXMuted
        {
            get { return GM.Data.SaveData.sfxMute; }
            set { GM.Data.SaveData.sfxMute = value; }
        }

        void Start()
        {
            // A mute flag changed in SaveData after Start reaches its source only at the next
            // toggle.
            m_BGM.mute = BGMMuted;
            m_SFX.mute = SFXMuted;
        }

        public void ToggleBGM()
        {
            BGMMuted = !BGMMuted;
            m_BGM.mute = BGMMuted;
            RefreshSoundUI();
        }

        public void ToggleSFX()
        {
            SFXMuted = !SFXMuted;
            m_SFX.mute = SFXMuted;
            RefreshSoundUI();
        }

        void RefreshSoundUI()
        {
            // FindObjectOfType returns only an active SoundUI, so with no such panel open the
            // redraw is skipped; the search runs again on every toggle.
            SoundUI soundUI = FindObjectOfType<SoundUI>();
            if (soundUI != null)
                soundUI.refreshSoundStatus();
        }

        public void PlayAttackSound()
        {
            m_SFX.PlayOneShot(m_Attack);
        }

        public void PlayDefendSound()
        {
            m_SFX.PlayOneShot(m_Defend);
        }

        public void PlayRetreatSound()
        {
            m_SFX.PlayOneShot(m_Retreat);
        }

        public void PlayClickSound()
        {
            m_SFX.PlayOneShot(m_Click);
        }

        public void PlayCancelSound()
        {
            m_SFX.PlayOneShot(m_Cancel);
        }
    }
}
