/// <summary>
/// Kinds of mission goal, counted either within one game or in total.
/// </summary>
public enum MissionType
{
	SCORE_IN_ONE_GAME = 0,
	PLAY_COUNT = 1,
	SINKED_BALL_COUNT_IN_TOTAL = 2,
	SINKED_BALL_COUNT_IN_ONE_GAME = 3,
	HOLE_IN_ONE_COUNT_TOTAL = 4,
	HOLE_IN_ONE_COUNT_IN_ONE_GAME = 5
}
