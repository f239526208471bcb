/*
 * Shows one on-screen text message at a time from a single persistent instance. Invoking the
 * static ShowMessage stops any pending timer and destroys every object tagged Message. It then
 * spawns a new message prefab that removes itself after a delay scaled to the text length.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Scrpts
{
    public class MessageHandler : MonoBehaviour
    {
        public static MessageHandler Instance;
        
        public static Action<string> ShowMessage;
        
        [SerializeField] private GameObject messagePrefab;
        private Coroutine ShowMessageProcessCoroutine;
        
        private void Awake()
        {
            // A second copy is destroyed before it subscribes, so ShowMessage has one listener.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
            
            Instance = this;
            
            ShowMessage += OnShowMessage;
        }
        
        private void OnDestroy()
        {
            if (Instance == this)
            {
                ShowMessage -= OnShowMessage;
            }
        }
        
        private void OnShowMessage(string message)
        {
            if (ShowMessageProcessCoroutine != null)
                StopCoroutine(ShowMessageProcessCoroutine);
            
            GameObject[] messageObjects = GameObject.FindGameObjectsWithTag("Message");
            
            foreach (var item in messageObjects)
                Destroy(item.gameObject);
            
            ShowMessageProcessCoroutine = StartCoroutine(ShowMessageProcess(message));
        }
        
        private IEnumerator ShowMessageProcess(string message)
        {
            var messageGameObject = Instantiate(messagePrefab, Vector3.zero, Quaternion.identity);
            // The prefab must hold its TMP_Text on the first child of its first child.
            var messageText = messageGameObject.transform.GetChild(0).GetChild(0).GetComponent<TMP_Text>();
            messageText.text = message;
            
            // Allows a tenth of a second per character, so 25 characters stay for 2.5 seconds and
            // an empty string gives zero.
            float destroyTime = message.Length / 10f;
            Destroy(messageGameObject, destroyTime);
            yield return new WaitForSeconds(destroyTime);
            ShowMessageProcessCoroutine = null;
        }
    }
}
