/*
 * Declares the class NativeCommon, which has no fields or methods.
 */
using UnityEngine;
using UnityEngine.Networking;


class NativeCommon {

}
