/*
 * Animates a sprite from one per-frame coroutine. It pulses the material's tint alpha, turns the
 * object toward one of three z rotations, and drives the shader float _R toward one of three
 * targets. It also moves the object on a small circle around its start position and turns its two
 * children toward two sibling buttons. The coroutine needs two children, siblings named Button<
 * and Button|, and a SpriteRenderer.
 */
using UnityEngine;
using System.Collections;

namespace game 
{
    public class MiddleImageAnimator : MonoBehaviour
    {
        [SerializeField]
        float RotationSpeed;

        readonly static Quaternion[] firstImageStates = { Quaternion.Euler(0f, 0f,  45f),
                                                            Quaternion.Euler(0f, 0f,  00f),
                                                            Quaternion.Euler(0f, 0f, -45f)
                                                        };

        readonly static float[] secondImageStates = { 5.497787f,
                                                        3.926991f,
                                                        2.356194f
                                                        };

        /// <summary>
        /// Both indices start at the middle entry; the setters ignore indices outside the arrays.
        /// </summary>
        int firstState = 1;
        int secondState = 1;

        void Start()
        {
            StartCoroutine(CircleMove());
        }

        IEnumerator CircleMove()
        {
            Vector3 centrPosition = transform.position;
            Transform leftChild = transform.GetChild(0);
            Transform rightChild = transform.GetChild(1);
            Vector3 leftDirection = transform.parent.Find("Button<").position;
            leftDirection.z = leftChild.position.z;
            // Each child aims 0.8 above its button, at the child's own depth.
            leftDirection.y += 0.8f;
            Vector3 rightDirection = transform.parent.Find("Button|").position;
            rightDirection.z = rightChild.position.z;
            rightDirection.y += 0.8f;
            int rotation = Shader.PropertyToID("_R");
            int color = Shader.PropertyToID("_TintColor");
            Material mat = GetComponent<SpriteRenderer>().material;
            float startR = transform.rotation.eulerAngles.z;
            // Maps angles above 180 to negative values, for example 350 to -10.
            startR = startR > 180 ? startR - 360 : startR;

            while (true)
            {
                {
                    // A triangle wave with a 7 s period. At 1.75 s the fraction is 0.25, which
                    // gives |0.5 - 1| = 0.5 and an alpha of 0.7.
                    float x = Time.time / 7;
                    x -= (int)x;
                    x *= 2;
                    x--;
                    x = Mathf.Abs(x);
                    mat.SetColor(color, new Color(1, 1, 1,Mathf.Lerp(0.4f, 1f,x)));
                }
                float deltaF = transform.rotation.z - firstImageStates[firstState].z;
                if (deltaF != 0f)
                {
                    // The fraction is capped at 1, so one step never lerps past the target.
                    float p = RotationSpeed * Time.deltaTime / Mathf.Abs(deltaF);
                    if (p > 1f)
                        p = 1f;
                    transform.rotation = Quaternion.Lerp(transform.rotation, firstImageStates[firstState], p);
                }
                float rZ = transform.rotation.eulerAngles.z;
                rZ = rZ > 180 ? rZ - 360 : rZ;
                // How far the object has turned since the coroutine started, in radians;
                // subtracting it from the _R target offsets that target by the object's own turn.
                float FirstCorrection = (Mathf.Deg2Rad) * (rZ - startR);

                float deltaS = mat.GetFloat(rotation) - (secondImageStates[secondState] - FirstCorrection);
                if (deltaS != 0f)
                {
                    // _R moves at 2 * RotationSpeed per second and snaps to the target once it is
                    // within one step.
                    float p = RotationSpeed * Time.deltaTime * 2;
                    if (p < Mathf.Abs(deltaS))
                    {
                        mat.SetFloat(rotation, mat.GetFloat(rotation) - p * Mathf.Sign(deltaS));
                    }
                    else
                    {
                        mat.SetFloat(rotation, (secondImageStates[secondState] - FirstCorrection));
                    }
                }
                // A circle of radius 0.1 at RotationSpeed radians per second, always around the
                // position captured at start.
                Vector3 offset = new Vector3(Mathf.Sin(Time.time * RotationSpeed), Mathf.Cos(Time.time * RotationSpeed)) / 10f;
                
                transform.position = centrPosition + offset;

                leftChild.LookAt(leftDirection, Vector3.up);
                rightChild.LookAt(rightDirection, Vector3.up);


                yield return null;
            }
        }

        public void SetFirstState(int s)
        {
            if (s < 0) return;
            if (s >= firstImageStates.Length) return;
            firstState = s; 
        }

        public void SetSecondState(int s)
        {
            if (s < 0) return;
            if (s >= secondImageStates.Length) return;
            secondState = s;
        }
    }
}
