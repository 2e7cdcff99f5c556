using UnityEngine;

/// <summary>
/// Builds in code the objects that the game's scene and its prefabs hold, as the engine would load
/// them. Textures and fonts stay empty: nothing is painted.
/// </summary>
public static class Scene {
    public static void Load() {
        Engine.Reset();
        new GameObject("Main Camera").AddComponent<Camera>().backgroundColor = new Color(40F / 255, 40F / 255, 40F / 255);

        GameObject robotCount = new GameObject("RobotCount");
        robotCount.AddComponent<AudioSource>().clip = Clip("robot");
        GameObject gameObject = new GameObject("Game");
        Game game = gameObject.AddComponent<Game>();
        gameObject.AddComponent<AudioSource>();
        game.herosPrefab = NewHero();
        Engine.Prefab(game.herosPrefab);
        game.tutorialScene = NewTutorial();
        game.robotCount = robotCount;
        game.intro = Clip("intro");
        game.beat = Clip("beat");
        game.gameBG = new Color(1, 1, 1);
        game.MainGUIStyle = new GUIStyle();
        game.decompteStyle = new GUIStyle();
        game.timerStyle = new GUIStyle();
        game.scrollBarSkin = new GUISkin();

        Object[] blocs = {
            NewBloc(Bloc.BLOC_TYPE.NORMAL, 0, 0, 0, false),
            NewBloc(Bloc.BLOC_TYPE.KILL_UP, 255, 0, 0, true),
            NewBloc(Bloc.BLOC_TYPE.KILL_DOWN, 255, 0, 128, true),
            NewBloc(Bloc.BLOC_TYPE.KILL_LEFT, 255, 128, 0, true),
            NewBloc(Bloc.BLOC_TYPE.KILL_RIGHT, 128, 0, 0, true),
            NewBloc(Bloc.BLOC_TYPE.START, 0, 255, 0, true),
            NewBloc(Bloc.BLOC_TYPE.END, 0, 0, 255, true),
            NewBloc(Bloc.BLOC_TYPE.WHITE, 255, 255, 255, null),
            NewBloc(Bloc.BLOC_TYPE.NORMAL_NO_COLIDE, 128, 128, 128, null)
        };
        foreach (GameObject bloc in blocs) {
            Engine.Prefab(bloc);
        }
        new GameObject("Levels").AddComponent<Levels>().blocsPrefabs = blocs;
    }

    private static AudioClip Clip(string name) {
        return new AudioClip { name = name };
    }

    /// <summary>
    /// A bloc with a solid collider, a trigger one (trigger true) or none (trigger null).
    /// </summary>
    private static GameObject NewBloc(Bloc.BLOC_TYPE type, int r, int g, int b, bool? trigger) {
        GameObject bloc = new GameObject(type.ToString());
        Bloc script = bloc.AddComponent<Bloc>();
        script.type = type;
        script.typeColor = new Color(r / 255F, g / 255F, b / 255F);
        if (trigger != null) {
            bloc.AddComponent<Collider>().isTrigger = trigger.Value;
        }
        return bloc;
    }

    private static GameObject NewHero() {
        GameObject hero = new GameObject("Hero");
        hero.AddComponent<Hero>().jumpSound = Clip("jump");
        hero.AddComponent<Rigidbody>();
        hero.AddComponent<Collider>();
        hero.AddComponent<AudioSource>();
        return hero;
    }

    /// <summary>
    /// A floor, the hero at its left, the three panels' triggers on its way and the END at its right.
    /// </summary>
    private static GameObject NewTutorial() {
        GameObject tutorial = new GameObject("Tutorial");
        for (int x = 0; x < 16; x++) {
            Place(NewBloc(Bloc.BLOC_TYPE.NORMAL, 0, 0, 0, false), tutorial, x, 0);
        }
        Place(NewHero(), tutorial, 1, 1);
        for (int id = 1; id <= 3; id++) {
            GameObject trigger = new GameObject("TriggerTutorial" + id);
            TriggerTutorial script = trigger.AddComponent<TriggerTutorial>();
            script.ID = id;
            script.tutoGUIStyle = new GUIStyle();
            trigger.AddComponent<Collider>().isTrigger = true;
            Place(trigger, tutorial, 1 + 3 * id, 1);
        }
        Place(NewBloc(Bloc.BLOC_TYPE.END, 0, 0, 255, true), tutorial, 14, 1);
        Engine.Prefab(tutorial);
        return tutorial;
    }

    private static void Place(GameObject child, GameObject parent, float x, float y) {
        child.transform.position = new Vector3(x, y, 0);
        child.transform.parent = parent.transform;
    }
}
