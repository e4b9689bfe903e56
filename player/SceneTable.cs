using System.Collections.Generic;

namespace Player
{
    /// <summary>
    /// The scenes of the game: scene name -> Resources paths of the root prefabs to instantiate
    /// (views in 001_GARVETEC/Resources/Scenes/&lt;Scene&gt;/). Engine scenes are not written.
    /// </summary>
    public static class SceneTable
    {
        static readonly Dictionary<string, string[]> s_scenes = new Dictionary<string, string[]>
        {
            { "Boot", new[] { "Scenes/Boot/Boot", "Scenes/Boot/Canvas" } },
            { "HomeScene", new[] { "Scenes/HomeScene/Main Camera", "Scenes/HomeScene/Canvas" } },
            { "ActivityCenterScene", new[] { "Scenes/ActivityCenterScene/Canvas" } },
            { "StudentCenterScene", new[] { "Scenes/StudentCenterScene/Canvas", "Scenes/StudentCenterScene/CharacterParticles" } },
            { "PhotoEditorScene", new[] { "Scenes/PhotoEditorScene/Main Camera", "Scenes/PhotoEditorScene/Canvas", "Scenes/PhotoEditorScene/MimicCanvas" } },
            { "AvatarCreatorCharacterSelectScene", new[] { "Scenes/AvatarCreatorCharacterSelectScene/Canvas" } },
            { "AvatarCreatorScene", new[] { "Scenes/AvatarCreatorScene/Canvas" } },
            { "KatanaMinigameScene", new[] { "Scenes/KatanaMinigameScene/Main Camera", "Scenes/KatanaMinigameScene/Canvas", "Scenes/KatanaMinigameScene/KatanaMinigame" } },
            { "WonderWomanMinigameScene", new[] { "Scenes/WonderWomanMinigameScene/Main Camera", "Scenes/WonderWomanMinigameScene/Canvas", "Scenes/WonderWomanMinigameScene/WonderWomanMinigame" } },
            { "BatgirlMinigameScene", new[] { "Scenes/BatgirlMinigameScene/Main Camera", "Scenes/BatgirlMinigameScene/Canvas", "Scenes/BatgirlMinigameScene/BatgirlMinigame" } },
        };

        /// <summary>The root prefabs of a scene, or null when the table has no such scene.</summary>
        public static string[] RootsOf(string scene)
        {
            string[] roots;
            return s_scenes.TryGetValue(scene, out roots) ? roots : null;
        }
    }
}
