/*
 * Exposes a StateModel to data binding, along with separate bindable flags for sound effects,
 * music and two tutorials, and a locale flag string. Bind and Rebind change only the model; the
 * flags change only through their own setters.
 */
using Slash.Unity.DataBind.Core.Data;

public class StateCtx : Context
{
	private readonly Property<StateModel> modelProperty = new Property<StateModel>();

	private readonly Property<bool> sfxOnProperty = new Property<bool>();

	private readonly Property<bool> sfxOffProperty = new Property<bool>();

	private readonly Property<bool> musicOnProperty = new Property<bool>();

	private readonly Property<bool> musicOffProperty = new Property<bool>();

	private readonly Property<bool> showTeamButtonTutorialProperty = new Property<bool>();

	private readonly Property<bool> showLevelOneTutorialProperty = new Property<bool>();

	private readonly Property<string> localeFlagProperty = new Property<string>();

	public StateModel Model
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
	/// SfxOn and SfxOff are separate properties. Nothing here keeps them opposite, so a caller that
	/// changes one must also set the other.
	/// </summary>
	public bool SfxOn
	{
		get
		{
			return sfxOnProperty.Value;
		}
		set
		{
			sfxOnProperty.Value = value;
		}
	}

	public bool SfxOff
	{
		get
		{
			return sfxOffProperty.Value;
		}
		set
		{
			sfxOffProperty.Value = value;
		}
	}

	/// <summary>
	/// MusicOn and MusicOff are likewise set independently of each other.
	/// </summary>
	public bool MusicOn
	{
		get
		{
			return musicOnProperty.Value;
		}
		set
		{
			musicOnProperty.Value = value;
		}
	}

	public bool MusicOff
	{
		get
		{
			return musicOffProperty.Value;
		}
		set
		{
			musicOffProperty.Value = value;
		}
	}

	public bool ShowTeamButtonTutorial
	{
		get
		{
			return showTeamButtonTutorialProperty.Value;
		}
		set
		{
			showTeamButtonTutorialProperty.Value = value;
		}
	}

	public bool ShowLevelOneTutorial
	{
		get
		{
			return showLevelOneTutorialProperty.Value;
		}
		set
		{
			showLevelOneTutorialProperty.Value = value;
		}
	}

	public string LocaleFlag
	{
		get
		{
			return localeFlagProperty.Value;
		}
		set
		{
			localeFlagProperty.Value = value;
		}
	}

	public void Bind(StateModel state)
	{
		Model = state;
	}

	/// <summary>
	/// Clears the model and then sets the same one again so bindings refresh; the flag properties
	/// are left as they are.
	/// </summary>
	public void Rebind()
	{
		StateModel model = Model;
		Model = null;
		Model = model;
	}
}
