/*
 * Binds UserModel for display and syncs it with server data. Sync merges a given user into
 * UserModel.i, or first fetches one through UserConnect.GetUser, then refreshes the binding.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class UserCtx : Context
{
	private readonly Property<UserModel> modelProperty = new Property<UserModel>();

	public UserModel Model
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

	public void Bind(UserModel user)
	{
		Model = user;
	}

	public void Rebind()
	{
		Model = null;
		Model = UserModel.i;
	}

	/// <summary>
	/// True only when currentLives is exactly 0.
	/// </summary>
	public bool NoLives()
	{
		return Model.gameState.currentLives == 0;
	}

	private static void SyncUser(UserModel updUser)
	{
		UserModel.LoadApiData(updUser);
		UserModel.i.UpdatePowerCells();
		UserCtxHolder.Rebind();
	}

	public static void Sync()
	{
		Sync(null);
	}

	public static void Sync(UserModel updUser)
	{
		if (updUser != null)
		{
			SyncUser(updUser);
			return;
		}
		UserConnect.GetUser().Done(delegate(UserModel user)
		{
			SyncUser(user);
		});
	}
}
