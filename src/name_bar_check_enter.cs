using UnityEngine;

public partial class name_bar : MonoBehaviour
{
	/// <summary>
	/// A name is accepted only when it is made of letters and digits, so nothing in it can break
	/// the server's answers, which are split on '/', ',' and '?'.
	/// </summary>
	public virtual bool check_enter()
	{
		if(player_name.Length == 0)
			return false;
		foreach(char c in player_name)
		{
			if(!char.IsLetterOrDigit(c))
				return false;
		}
		return true;
	}
}
