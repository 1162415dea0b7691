/// <summary>
/// Adds Close, which undoes the inherited Open by clearing the opened flag and hiding the panel.
/// </summary>
public class GameOverGifts : GameOverPanel
{
	public void Close()
	{
		this.opened = false;
		base.gameObject.SetActive(false);
	}
}
