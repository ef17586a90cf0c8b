/*
 * Marks a banana object as small or big; EatBananasGame reads it.
 */
using UnityEngine;

public class BananaType : MonoBehaviour
{
    public enum BananaTypes { Small = 0, Big };

    public BananaTypes bananaType;
}
