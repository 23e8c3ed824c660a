using UnityEngine;

/// <summary>
/// An item GUIInfiniteSlider moves around and re-initialises with the data index it now shows.
/// </summary>
public interface IInfiniteSliderItem
{
    RectTransform GetSelfRect();

    void Init(int index);

    void OnQuit();
}
