/*
 * Sends game messages to peers and runs the ones received. Outgoing messages are serialized,
 * compressed with CLZF2 and sent to all peers. Incoming packets are only queued; LateUpdate later
 * decompresses, deserializes and executes them on the main thread.
 */
using System.Collections.Generic;

using Serialization;
using UnityEngine;
using System;

public class RemoteController : MonoBehaviour {
    public SyncGameStateCommand syncStateComand;
    public bool isMaster;

    private static RemoteController instance;
    /// <summary>
    /// Shared by all instances; filled by ReceivedMessage and drained in LateUpdate.
    /// </summary>
    public static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();

    public static RemoteController Get {
        get { return instance; }
    }

    void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            Debug.LogWarning(string.Format("Duplicated singleton: {0} on: {1}", instance, this));
            Destroy(gameObject);
            return;
        }

    }


    //main thread execution
    void LateUpdate() {
        // Loops until the queue is empty, so actions queued while draining run in the same frame.
        while (ExecuteOnMainThread.Count > 0) {
            ExecuteOnMainThread.Dequeue().Invoke();
        }

    }


    public void BroadcastMessage(string name, params object[] msqArgs) {
        BroadcastMessage(new NotificationRemoteMessage(name, msqArgs));
    }


    /**
     * Prepare and send message to other players
     */
    public void BroadcastMessage(BasicRemoteMessage basicMessage, bool force = false) {
        // Without force, messages go out only in a remote game whose current character exists and
        // is not in remote mode.
        if ((force || GameStateController.Get.remoteGame 
            && GameStateController.Get.currentCharacter != null
            && !GameStateController.Get.currentCharacter.isRemoteMode())) {
            byte[] data = Serialization.UnitySerializer.Serialize(basicMessage);
            byte[] compressedData = CLZF2.Compress(data);

            OnlineGameController .Get.SendRawMessageToAllPeers(compressedData);  
        }
    }

    public void Clear() {
        ExecuteOnMainThread.Clear();
    }


    /**
     *  Unwrap Unity Message and proccess it
     */
    public void ReceivedMessage(byte[] packet) {
        // The packet is captured by the lambda and handled in a later LateUpdate.
        ExecuteOnMainThread.Enqueue(() => _ReceivedMessage(packet));
    }

    private void _ReceivedMessage(byte[] packet) {
        byte[] data = CLZF2.Decompress(packet);
        BasicRemoteMessage basicMessage = Serialization.UnitySerializer.Deserialize<BasicRemoteMessage>(data);

        if (basicMessage != null) {
            Debug.LogWarning("**** EXECUTE: " + basicMessage);
            basicMessage.Execute();
        } else {
            Debug.LogError("Deserialize failed, critical error!");
        }
    }
          
}
