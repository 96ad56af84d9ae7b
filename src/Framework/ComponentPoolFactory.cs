using System.Collections.Generic;
using UnityEngine;

namespace Game.UI.Pool {
    /// <summary>
    /// Rows made from one prefab under a list. A released row is inactive until Get hands it out
    /// again; releasing it twice changes nothing.
    /// </summary>
    public sealed class ComponentPoolFactory : MonoBehaviour {
        [SerializeField]
        private GameObject _prefab;

        [SerializeField]
        private RectTransform _content;

        private readonly List<GameObject> _instances = new List<GameObject>();

        public T Get<T>() where T : Component {
            var instance = _instances.Find(x => !x.activeSelf);
            if (instance == null) {
                instance = Instantiate(_prefab, _content);
                _instances.Add(instance);
            }
            instance.SetActive(true);
            instance.transform.SetAsLastSibling();
            return instance.GetComponent<T>();
        }

        public void Release(Component item) => item.gameObject.SetActive(false);

        public void ReleaseAllInstances() => _instances.ForEach(x => x.SetActive(false));
    }
}
