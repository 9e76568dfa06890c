using UnityEngine;


/// <summary>
/// Holds a flag's locale code and its selection marker; it has no behaviour of its own.
/// </summary>
public class FlagController : MonoBehaviour
{
  public string locale;
  public GameObject selected;

  // Use this for initialization
  void Start ()
  {
  }
  
  // Update is called once per frame
  void Update ()
  {
  }
}
