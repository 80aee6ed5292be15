/*
 * Tags a comic page object and holds a reference to its Baloon.
 */
using UnityEngine;

public class ComixPage : MonoBehaviour {
    public GameObject Baloon;
}
