// Registers the example's scenes with the SceneManager stand-in by build index, after the prefabs.
using UnityEngine;
using UnityEngine.SceneManagement;

static partial class Scenes
{

    public static void Register()
    {
        LayerMask.AddLayer(Build.GroundLayer, "Ground");
        LayerMask.AddLayer(Build.PlayerLayer, "Player");
        LayerMask.AddLayer(10, "Ball");
        Prefabs.Make();
        SceneManager.Register(0, "MainMenu", MainMenu);
        SceneManager.Register(1, "BattleLobby", BattleLobby);
        SceneManager.Register(2, "DesertArena", DesertArena);
        SceneManager.Register(3, "IceArena", IceArena);
        SceneManager.Register(4, "Tutorial", Tutorial);
    }
}
