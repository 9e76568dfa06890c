/*
 * Exposes the current level's model to data binding and passes game events to it. Each event
 * method changes the model and then calls Rebind so bound views refresh. Both Bind methods also
 * publish the bound model as CurrentLevelModel.i.
 */
using Slash.Unity.DataBind.Core.Data;

public class CurrentLevelCtx : Context
{
	private readonly Property<CurrentLevelModel> modelProperty = new Property<CurrentLevelModel>();

	public CurrentLevelModel Model
	{
		get
		{
			return modelProperty.Value;
		}
		set
		{
			modelProperty.Value = value;
		}
	}

	/// <summary>
	/// Loads the level after the current one, e.g. levelNumber 4 loads level 5, then refreshes
	/// bindings.
	/// </summary>
	public void LoadNextLevel()
	{
		LoadLevel(Model.levelNumber + 1);
		Rebind();
	}

	public void LoadLevel(LevelModel level)
	{
		Bind(level);
	}

	public void LoadLevel(int number)
	{
		// Zero or negative numbers are ignored, and the current model stays bound.
		if (number <= 0)
		{
			return;
		}
		LevelModel level = LevelsList.i.map[number];
		Bind(level);
	}

	public void Bind(CurrentLevelModel currentLevel)
	{
		Model = currentLevel;
		Model.SetPitchSprites();
		CurrentLevelModel.i = Model;
	}

	public void Bind(LevelModel level)
	{
		Model = new CurrentLevelModel(level);
		Model.SetPitchSprites();
		CurrentLevelModel.i = Model;
	}

	/// <summary>
	/// Clears the model and then sets the same one again so bindings see a change and refresh;
	/// pitch sprites are set first.
	/// </summary>
	public void Rebind()
	{
		CurrentLevelModel model = Model;
		model.SetPitchSprites();
		Model = null;
		Model = model;
	}

	public void LoseMove()
	{
		Model.UseMove();
		Rebind();
	}

	public void Fault()
	{
		Model.Fault();
		Rebind();
	}

	public void OwnGoal()
	{
		Model.OwnGoal();
		Rebind();
	}

	public void ScoreGoal()
	{
		Model.ScoreGoal();
		Rebind();
	}

	public bool IsWin()
	{
		return Model.goalsScored >= Model.level.goalsRequired;
	}
}
