/*
 * Snapshots the world position and rotation of every object under DynamicObject and later puts
 * them back. Both walks use a stack: the root is pushed first and popped last, so each descendant
 * is visited once. Entries are keyed by object name, so objects sharing a name share one slot, and
 * the last one visited wins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResetEnviromentPosition : MonoBehaviour, IClearInterface {
    #region Field
    private Dictionary<string, Vector3> objectPosition;
    private Dictionary<string, Quaternion> objectRotation;
    public Transform DynamicObject;
    bool isFirst = true;
    public static ResetEnviromentPosition instance;
    #endregion

    #region MonoBehaviour
    void Awake() {
        instance = this;
        objectPosition = new Dictionary<string, Vector3>();
        objectRotation = new Dictionary<string, Quaternion>();
    }
    void Start() {
        RegisterObjectPosition(DynamicObject);
        // Registered so the scene switcher can null the static instance through
        // ClearStaticReference.
        SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);
    }
    public void ClearStaticReference() {
        instance = null;
    }
    void Update() {
    }
    #endregion
    #region LogicMethod
    public void RegisterObjectPosition(Transform myObject) {
        Transform tmpTrans = myObject;
        Stack<Transform> tmpStack = new Stack<Transform>();
        tmpStack.Push(tmpTrans);
        while (tmpStack.Count > 0) {
            for (int i = 0; i < tmpTrans.childCount; i++) {
                Transform currentChild = tmpTrans.GetChild(i);
                objectPosition[currentChild.name] = currentChild.position;
                objectRotation[currentChild.name] = currentChild.rotation;
                if (currentChild.childCount > 0) {
                    tmpStack.Push(currentChild);
                }
            }
            tmpTrans = tmpStack.Pop();
        }
    }
    public void ArrayObjectPosition(Transform myObject) {
        GameVar.ResetEnvir();
        Transform tmpTrans = myObject;
        Stack<Transform> tmpStack = new Stack<Transform>();
        tmpStack.Push(tmpTrans);
        while (tmpStack.Count > 0) {
            for (int i = 0; i < tmpTrans.childCount; i++) {
                Transform currentChild = tmpTrans.GetChild(i);
                // A child whose name was not recorded at registration makes the dictionary indexer
                // throw.
                currentChild.position = objectPosition[currentChild.name];
                currentChild.rotation = objectRotation[currentChild.name];
                //fatal code
                if (currentChild.rigidbody && Application.loadedLevel == 5) {
                    Destroy(currentChild.GetComponent<FixedJoint>());
                    FixedJoint fixJoint = currentChild.gameObject.AddComponent<FixedJoint>();
                    fixJoint.breakTorque = 500;
                    fixJoint.breakForce = 500;
                }
                if (currentChild.childCount > 0) {
                    tmpStack.Push(currentChild);
                }
            }
            tmpTrans = tmpStack.Pop();
        }
        //fatal code,for main game scene
        if (Application.loadedLevel == 5) {
            GlobalCameraManage.Instance.ResetCameraPos();
        }
        // Cleared on every reset, in any scene.
        ExecuteEnter.handleTwoTouch = false;
    }
    #endregion
}
