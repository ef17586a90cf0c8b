// Effect stand-in (2DxFX): not 2DxFX; grey effects as plain components whose presence is all that is read.
using UnityEngine;

public class _2dxFX_GrayScale : MonoBehaviour { }

namespace _2dxFX
{
    public class _2dxFX_AL_GrayScale : MonoBehaviour { }
}
