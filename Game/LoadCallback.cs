/*
 * The callback a bundle load hands the asset it produced.
 */
using UnityEngine;

public delegate void LoadCallback(Object loaded);
