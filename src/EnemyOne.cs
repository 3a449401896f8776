/*
 * Green enemy with a kill count of 1 that plays a six-step sprite animation forward and back. It
 * takes its score caps from GMain and a random movement trait at construction.
 */
using UnityEngine;

public class EnemyOne : GSpriteEnemyGameObject {
	private static int numFrames = 6;
	public static int _life = 1;

	private float _center_x;

	private int _frameCount;
	private int _frameIndex;
	private FAtlasElement[] _frameElements;

	public float angle;
	public float radius = 75.0f;
	public bool eliminated = false;


	// Constructor
	public EnemyOne () : base("enemy_10x10_1") {
		killCount = 1;

		maxScoreGroup = GMain.instance.maxEnemyOneScoreGroup;
		maxScoreBreakout = GMain.instance.maxEnemyOneScoreBreakout;
		maxScoreSpecial = GMain.instance.maxEnemyOneScoreSpecial;
		speedX = 10.0f;
		speedY = 15.0f;
		color = GMain.instance.green;
		movementTrait = RXRandom.Range (1, 6);

		// The six slots replay images 2 and 3 in reverse after 4, giving a 1-2-3-4-3-2 ping-pong
		// loop with no repeated frame at either end.
		_frameElements = new FAtlasElement[numFrames];

		FAtlasManager atlasManager = Futile.atlasManager;
		_frameElements[0] = atlasManager.GetElementWithName("enemy_10x10_1");
		_frameElements[1] = atlasManager.GetElementWithName("enemy_10x10_2");
		_frameElements[2] = atlasManager.GetElementWithName("enemy_10x10_3");
		_frameElements[3] = atlasManager.GetElementWithName("enemy_10x10_4");
		_frameElements[4] = atlasManager.GetElementWithName("enemy_10x10_3");
		_frameElements[5] = atlasManager.GetElementWithName("enemy_10x10_2");
	}

	public float center_x {
		get {
			return _center_x;
		}
		set {
			_center_x = value;
		}
	}

	/// <summary>
	/// Steps one slot every tenth call, starting on slot 1 at frame 0, and wraps after slot 5.
	/// Setting eliminated freezes the current image; the counter still increments.
	/// </summary>
	public override void Redraw (bool shouldforceDirty, bool shouldUpdateDepth) {
		if(!eliminated) {
			if(_frameCount % 10 == 0) {
				_frameIndex = (_frameIndex + 1) % numFrames;
				element = _frameElements[_frameIndex];
			}
		}
		_frameCount += 1;
		base.Redraw (shouldforceDirty, shouldUpdateDepth);
	}
}
