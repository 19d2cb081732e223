/*
 * Tweens a bar's x or y scale over 0.5 s to show a percentage, and reset snaps it straight back to
 * empty.
 */
using UnityEngine;
using DG.Tweening;

public class Progressor : MonoBehaviour
{
	public enum ProgressorType
	{
		Horizontal,
		Vertical
	}

	public Transform progressBar;

	public ProgressorType progressorType;

	/// <summary>
	/// Takes a percent, clamps it to 0–100 and divides by 100, so 150 becomes scale 1 and 40
	/// becomes 0.4.
	/// </summary>
	public void setProgress(float _progress)
	{
		if (_progress < 0)
		{
			_progress = 0;
		}
		else if (_progress > 100)
		{
			_progress = 100;
		}

		progressBar.transform.DOKill();

		if (progressorType == ProgressorType.Horizontal)
		{
			progressBar.transform.DOScaleX(_progress / 100, 0.5f);
		}
		else
		{
			progressBar.transform.DOScaleY(_progress / 100, 0.5f);
		}
	}

	public void reset()
	{
		if (progressorType == ProgressorType.Horizontal)
		{
			progressBar.transform.localScale = new Vector3(0, 1, 1);
		}
		else
		{
			progressBar.transform.localScale = new Vector3(1, 0, 1);
		}
	}
}
