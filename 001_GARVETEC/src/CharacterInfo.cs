/*
 * Per-hero data record filled in on the CharacterManager prefab and read through get-only
 * properties, so nothing at runtime can reassign its fields. CharacterManager.GetCharacterInfo
 * scans its list for the entry whose Character matches and returns this object itself, so every
 * caller shares the one instance.
 */
using System;
using UnityEngine;
using GARVETEC.CostumeCreator;
namespace GARVETEC {
    /// <summary>
    /// Everything shown or loaded for one hero (not UnityEngine.CharacterInfo, the font glyph).
    /// BioInfo needs at least 4 entries: the default page, then one per info button.
    /// </summary>
    [Serializable]
    public class CharacterInfo {
        /// <summary>
        /// The lookup key: GetCharacterInfo returns the first entry with this value, so a second
        /// entry for the same hero is never reached.
        /// </summary>
        [SerializeField] Character m_character;
        [SerializeField] string m_characterName;
        [SerializeField] string m_characterNameId;
        [SerializeField] string m_traitsStringId;
        /// <summary>
        /// Set apart from m_minigameSceneName; nothing here checks that a scene name is given when
        /// this is true.
        /// </summary>
        [SerializeField] bool m_minigameAvailable;
        [SerializeField] string m_minigameSceneName;
        [SerializeField] Sprite m_characterBioPlateSprite;
        [SerializeField] Sprite m_characterBioSprite;
        [SerializeField] Sprite m_bioBackgroundSprite;
        [SerializeField] Sprite m_largeFullBodySprite;
        [SerializeField] Sprite m_largeIcon;
        [SerializeField] Sprite m_avatarCreatorBackground;
        [SerializeField] CostumeDefinition m_defaultCostume;
        [SerializeField] BioInfo[] m_bioInfo;
        public Character Character {
            get {
                return m_character;
            }
        }
        public string CharacterName {
            get {
                return m_characterName;
            }
        }
        public string CharacterNameId {
            get {
                return m_characterNameId;
            }
        }
        public string TraitsStringId {
            get {
                return m_traitsStringId;
            }
        }
        public bool MinigameAvailable {
            get {
                return m_minigameAvailable;
            }
        }
        public string MinigameSceneName {
            get {
                return m_minigameSceneName;
            }
        }
        public Sprite CharacterBioPlateSprite {
            get {
                return m_characterBioPlateSprite;
            }
        }
        public Sprite CharacterBioSprite {
            get {
                return m_characterBioSprite;
            }
        }
        // The bio background, read by the bio dialog and by the level-complete panel under two names.
        public Sprite CharacterBioBackgroundSprite {
            get {
                return m_bioBackgroundSprite;
            }
        }
        /// <summary>
        /// Returns the same field as CharacterBioBackgroundSprite, so the two can never differ.
        /// </summary>
        public Sprite BioBackgroundSprite {
            get {
                return m_bioBackgroundSprite;
            }
        }
        public Sprite LargeFullBodySprite {
            get {
                return m_largeFullBodySprite;
            }
        }
        public Sprite LargeIcon {
            get {
                return m_largeIcon;
            }
        }
        public Sprite AvatarCreatorBackground {
            get {
                return m_avatarCreatorBackground;
            }
        }
        public CostumeDefinition DefaultCostume {
            get {
                return m_defaultCostume;
            }
        }
        /// <summary>
        /// Hands out the serialized array itself, not a copy, so a caller that writes into it
        /// changes the bio pages for every later reader.
        /// </summary>
        public BioInfo[] BioInfo {
            get {
                return m_bioInfo;
            }
        }
    }
}
