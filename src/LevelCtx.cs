/*
 * Publishes a LevelModel to data binding.
 */
using Slash.Unity.DataBind.Core.Data;

public class LevelCtx : Context
{
	private readonly Property<LevelModel> modelProperty = new Property<LevelModel>();

	public LevelModel Model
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

	public LevelCtx()
	{
	}

	public LevelCtx(LevelModel level)
	{
		Bind(level);
	}

	public void Bind(LevelModel level)
	{
		Model = level;
	}

	/// <summary>
	/// Clears the model and then sets the same one again so bound views refresh.
	/// </summary>
	public void Rebind()
	{
		LevelModel model = Model;
		Model = null;
		Model = model;
	}
}
