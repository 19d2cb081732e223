/*
 * Creates a photo card under the root Canvas and moves it from a start point to an end point. When
 * it arrives, it raises OnShowEnd and destroys itself. Its sprite is chosen from the card index in
 * Start, so showCard has to be called before Start runs for that index to take effect.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class PhotoCard : MonoBehaviour
{
    public event System.Action OnShowEnd;
    private int m_cardIndex;

    public static PhotoCard createCard()
    {
        GameObject card = Instantiate(MyResoucesLoad.Load<GameObject>("photoCard"));
        card.transform.SetParent(GameObject.Find("/Canvas").transform,false);
        return card.transform.GetComponent<PhotoCard>();
    }

    private void Start()
    {
        // Index 0 keeps the prefab's own sprite; for example, index 3 loads the sprite named
        // photoCard3 and resizes the image to that sprite's native size.
        if (m_cardIndex != 0)
        {
            string spriteName = "photoCard" + m_cardIndex;
            Image image = transform.GetComponent<Image>();
            image.sprite = SpriteLoader.LoadSprite(spriteName);
            image.SetNativeSize();
        }
    }

    public void showCard(int cardIndex,Vector3 startPos, Vector3 toPos, float time)
    {
        m_cardIndex = cardIndex;

        transform.position = startPos;
        // The listener runs before Destroy, so anything it does with this card happens while the
        // card still exists.
        transform.DOMove(toPos, time).OnComplete(delegate
        {
            if (OnShowEnd != null)
            {
                OnShowEnd();
            }

            Destroy(gameObject);
        });
    }
}
