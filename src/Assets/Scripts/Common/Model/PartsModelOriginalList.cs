/*
 * Gives read-only access to inspector-assigned body, glove, necklace, badge, shoe and ball
 * objects. It also has a helper that finds the Renderer on an object or on one of its direct
 * children.
 */
using UnityEngine;

public class PartsModelOriginalList : MonoBehaviour
{
    [SerializeField]
    private Renderer bodyOriginal;
    public Renderer BodyOriginal
    {
        get { return bodyOriginal; }
    }


    [SerializeField]
    private Renderer gloveOriginal;
    public Renderer GloveOriginal
    {
        get { return gloveOriginal; }
    }


    [SerializeField]
    private GameObject necklaceOriginal;
    public GameObject NecklaceOriginal
    {
        get { return necklaceOriginal; }
    }


    [SerializeField]
    private GameObject badgeOriginal;
    public GameObject BadgeOriginal
    {
        get { return badgeOriginal; }
    }

    [SerializeField]
    private Renderer shoesOriginal;
    public Renderer ShoesOriginal
    {
        get { return shoesOriginal; }
    }


    [SerializeField]
    private Renderer ballOriginal;
    public Renderer BallOriginal
    {
        get { return ballOriginal; }
    }

    //渡したオブジェからRendererをとる
    public Renderer RendererCheck(GameObject checkObje)
    {
        // Returns the object's own Renderer if it has one, otherwise the first direct child with a
        // Renderer in child order. Grandchildren are not searched, and null is returned when
        // nothing matches.
        Renderer objeRenderer = null;
        if (!checkObje.GetComponent<Renderer>())
        {
            for (int i = 0; i < checkObje.transform.childCount; i++)
            {
                if (checkObje.transform.GetChild(i).GetComponent<Renderer>())
                {
                    objeRenderer = checkObje.transform.GetChild(i).GetComponent<Renderer>();
                    break;
                }
            }
        }
        else
        {
            objeRenderer = checkObje.GetComponent<Renderer>();
        }

        return objeRenderer;
    }
}
