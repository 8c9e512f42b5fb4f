/*
 * Shows the result podium: three character figures are placed above their spots with physics
 * halted and given the meshes from MapEnd's ranking. A fade-out then starts the reveal animation
 * and the first particle effect.
 */
using UnityEngine;

public class ResultScene : SSingleton<ResultScene>
{
    public Transform[] tmCharacters;
    public MeshFilter[] meshFilters;
    /// <summary>
    /// Rigidbodies matched by index to tmCharacters.
    /// </summary>
    Rigidbody[] bodyCharacters;

    public ParticleSystem[] particles;

    Animator animator;

    /// <summary>
    /// Podium slot i shows ranking INDEX[i]: slot 0 gets ranking 2, slot 1 ranking 0 and slot 2
    /// ranking 1.
    /// </summary>
    static int[] INDEX = new int[] { 2, 0, 1 };

    #region Unity On
    void Awake()
    {
        _instance = this;

        animator = GetComponent<Animator>();

        bodyCharacters = new Rigidbody[tmCharacters.Length];
        // The public meshFilters array is replaced here by the filters found under each figure, in
        // the same order as tmCharacters.
        meshFilters = new MeshFilter[tmCharacters.Length];
        for (int i = 0; i < tmCharacters.Length; i++)
        {
            bodyCharacters[i] = tmCharacters[i].GetComponent<Rigidbody>();
            meshFilters[i] = tmCharacters[i].GetComponentInChildren<MeshFilter>();
        }

        gameObject.SetActive(false);
    }
    #endregion

    #region Public Method
    public void Show()
    {
        gameObject.SetActive(true);

        for (int i = 0; i < particles.Length; i++)
        {
            // Particles are cleared and hidden on each Show, so effects from an earlier result do
            // not remain.
            particles[i].Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            particles[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < tmCharacters.Length; i++)
        {
            // Spaces figures 1.1 apart around the centre: i = 0, 1, 2 gives x = -1.1, 0, 1.1, all
            // at height 10.
            tmCharacters[i].localPosition = new Vector3(110f * 0.01f * i - 110f * 0.01f, 10f, 0f);
            bodyCharacters[i].velocity = Vector3.zero;
            // Gravity is turned off and velocity zeroed so the figures stay in place until
            // something else lets them fall.
            bodyCharacters[i].useGravity = false;

            meshFilters[i].sharedMesh = MapEnd.Instance.GetRanking(INDEX[i]).Mesh;
        }

        animator.Play("Wait");
        UIFade.Instance.FadeOut(() =>
        {
            // The reveal waits for the fade-out callback, so it does not play while the screen is
            // still covered.
            animator.Play("Show");
            particles[0].gameObject.SetActive(true);
            particles[0].Play(true);
        });
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowUI()
    {
        ResultPanel.Instance.Show();
    }
    #endregion
}
