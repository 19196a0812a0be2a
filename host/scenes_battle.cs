// The host's battle scene (test_tank3) and its effect templates.
using UnityEngine;

public static partial class scenes
{
	static void battle()
	{
		Engine.print("the battle scene is not built yet");
	}

	// explosion_manager with its templates as children: sprite sheets (tex_ani), the nuke cloud,
	// smoke trail puffs (smork_trail).
	public static explosion_manager explosions()
	{
		GameObject root = obj("explosion_manager");
		root.tag = "explo";
		explosion_manager e = add<explosion_manager>(root);
		e.explosion_big = sprite("explosion_big", root, 0);
		e.explosion_mid = sprite("explosion_mid", root, 0);
		e.explosion_hit = sprite("explosion_hit", root, 0);
		e.smoke_big = sprite("smoke_big", root, 1);
		e.spark = sprite("spark", root, 1);
		e.smork_nuke = obj("smork_nuke", root);
		nuke n = add<nuke>(e.smork_nuke);
		foreach (string part in new[] { "nuke_bomb", "nuke_bomb_01", "smoke_01", "smoke_02" }) set(n, part, obj(part, e.smork_nuke, typeof(Renderer)));
		e.smoke_trail = trail("smoke_trail", root, 3);
		e.smoke_trail_big = trail("smoke_trail_big", root, 8);
		return e;
	}
	static GameObject sprite(string name, GameObject parent, int type)
	{
		GameObject holder = obj(name, parent);
		tex_ani t = add<tex_ani>(obj(name + "_sheet", holder, typeof(Renderer)));
		t.type = type;
		t.parent_org = holder;
		t.uvAnimationTileX = 4;
		t.uvAnimationTileY = 4;
		t.framesPerSecond = 24;
		return holder;
	}
	static GameObject trail(string name, GameObject parent, float force)
	{
		GameObject o = obj(name, parent, typeof(Rigidbody), typeof(TrailRenderer));
		smork_trail s = add<smork_trail>(o);
		s.force = force;
		s.trailRenderer = o.GetComponent<TrailRenderer>();
		return o;
	}
}
