using System;
using EngineHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Builds what the game's scenes would hold, with blank placeholders for art.
public abstract class SceneTest
{
	protected SceneTest () { Host.Reset (); }

	protected static T Add<T> (GameObject go) where T : Component { return go.AddComponent<T> (); }
	protected static GameObject Make (string name, GameObject parent = null) { return Host.Make (name, parent); }
	protected static Texture2D Tex (string name) { return new Texture2D (1, 1) { name = name }; }

	protected static NetworkAdmin Admin (string matchType)
	{
		GameObject go = Make ("NetworkAdmin");
		Add<NetworkView> (go);
		NetworkAdmin admin = Add<NetworkAdmin> (go);
		admin.matchType = matchType;
		admin.initialGUI = new GUISkin ();
		admin.gameOverSkin = new GUISkin ();
		admin.loadingScreen = Tex ("loading");
		return admin;
	}
}
