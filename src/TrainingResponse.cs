/*
 * Holds a training result string with the updated user and player models.
 */
using UnityEngine;
using DG.Tweening;

public class TrainingResponse
{
	public string result;
	public UserModel user;
	public PlayerModel player;
}
