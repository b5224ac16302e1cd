/*
 * Makes a particle or mesh effect draw just in front of or behind a bound UI widget. It does this
 * by setting its renderers' material render queue to the widget draw call's queue plus or minus
 * m_layerNum. RefreahLayer collects the particle systems, mesh filters and skinned mesh renderers
 * at Start. OnTarget writes the queue into their materials, caching it in _lastQueue so it
 * rewrites only when the queue changes. Update calls OnTarget every frame in play mode, and
 * RefreshRenderQueue or a new Target clears the cache to force a rewrite. Show hides the effect by
 * saving each renderer's tint color and setting it to clear, then later restores the saved colors.
 */
using UnityEngine;
using System.Collections.Generic;


//模型层级调整为UI，且在UI之上，在LateUpdate中调用RefreshRenderQueue方法
//模型层级调整为UI，且在UI之下，在Start之后需要调用RefreshRenderQueue方法
public class SFXRenderQueue : MonoBehaviour
{
    public enum RenderOrder
    {
        FRONT,
        BACK,
    }

    public enum RenderType
    {
        PARTICLES = 1,
        MESHES = 2,
        /// <summary>
        /// The flag values make MESHES_AND_PARTICLES equal 3, so both bitwise tests in OnTarget
        /// pass and every collected list is updated.
        /// </summary>
        MESHES_AND_PARTICLES = 1 | 2,
    }
    /// <summary>
    /// 绑定的模型
    /// </summary>
    public UIWidget m_target = null;
    /// <summary>
    /// 模型关于绑定的模型的渲染前后关系
    /// </summary>
    public RenderOrder m_order = RenderOrder.FRONT;
    /// <summary>
    /// 模型的渲染类型，例如包含粒子还是mesh模型
    /// </summary>
    public RenderType m_type = RenderType.PARTICLES;
    /// <summary>
    /// 渲染对象处于渲染前后的第几层
    /// </summary>
    public int m_layerNum = 1;
    /// <summary>
    /// 当前的层级，存储起来是为了一旦层级改变，重新赋值layer
    /// </summary>
    private int _lastQueue = 0;

    //获取当前特效节点及子节点上的所有粒子节点，以及节点自身的MeshFilter和SkinnedMeshRenderer
    //方便响应规则一致修改其Layer
    private List<ParticleSystem> ps = new List<ParticleSystem>();
    /// <summary>
    /// Filled by RefreahLayer. Entries become null if their objects are destroyed, and OnTarget
    /// skips those entries.
    /// </summary>
    private List<MeshFilter> meshes = new List<MeshFilter>();
    private List<SkinnedMeshRenderer> skinnedMeshs = new List<SkinnedMeshRenderer>();

    //隐藏或者显示的时候需要
    private List<Color> materialColors = new List<Color>();

    /// <summary>
    /// 绑定的模型
    /// </summary>
    public UIWidget Target
    {
        get
        {
            return this.m_target;
        }
        set
        {
            // Colors are restored and _lastQueue is zeroed before OnTarget runs, so the new
            // widget's queue is applied even if it equals the previous one.
            this.m_target = value;
            Show(true);
            this._lastQueue = 0;
            this.OnTarget();
        }
    }

    public void Show(bool isShow)
    {
        //隐藏
        if (!isShow)
        {
            // Both the hide walk and the restore walk pass includeInactive true, so they see the
            // same renderers in the same order. materialColors is indexed by that order, so the
            // hierarchy must not change between hiding and showing.
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i].material.HasProperty("_TintColor"))
                {
                    materialColors.Add(renderers[i].material.GetColor("_TintColor"));
                    renderers[i].sharedMaterial.SetColor("_TintColor", Color.clear);
                }
                else
                {
                    // A placeholder keeps the list aligned with renderer indices for renderers
                    // that lack the property.
                    materialColors.Add(Color.clear);
                }
            }
        }
        else
        {
            //显示
            if (materialColors.Count > 0)
            {
                Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < renderers.Length; i++)
                {
                    if (renderers[i].material.HasProperty("_TintColor"))
                    {
                        renderers[i].material.SetColor("_TintColor", materialColors[i]);
                    }
                }
                // Clearing lets the next hide start at index zero. A second hide without a show in
                // between appends after the first set of colors, and restoring reads only the
                // first entries.
                materialColors.Clear();
            }
        }
    }

    public void RefreahLayer()
    {
        // The lists are rebuilt from scratch. GetComponentsInChildren without includeInactive
        // collects only active objects, so components activated later are missed until this method
        // runs again.
        ps.Clear();
        meshes.Clear();
        skinnedMeshs.Clear();

        ParticleSystem[] ptclSystems = this.GetComponentsInChildren<ParticleSystem>();

        ParticleSystem ptlSystem = this.GetComponent<ParticleSystem>();
        if (ptlSystem != null)
        {
            ps.Add(ptlSystem);
        }

        if (ptclSystems != null)
        {
            foreach (var ptclSysdtem in ptclSystems)
            {
                ps.Add(ptclSysdtem);
            }
        }
        MeshFilter[] meshFilters = this.GetComponentsInChildren<MeshFilter>();
        MeshFilter mshFilter = this.GetComponent<MeshFilter>();
        if (mshFilter != null)
        {
            meshes.Add(mshFilter);
        }
        if (meshFilters != null)
        {
            foreach (var meshFilter in meshFilters)
            {
                meshes.Add(meshFilter);
            }
        }

        SkinnedMeshRenderer[] sMeshs = this.GetComponentsInChildren<SkinnedMeshRenderer>();
        SkinnedMeshRenderer sMesh = this.GetComponent<SkinnedMeshRenderer>();
        if (sMesh != null)
        {
            skinnedMeshs.Add(sMesh);
        }
        if (sMeshs != null)
        {
            foreach (var tMesh in sMeshs)
            {
                skinnedMeshs.Add(tMesh);
            }
        }
    }

    private void Start()
    {
        // Components must be collected first, because OnTarget only walks the cached lists.
        RefreahLayer();
        RefreshRenderQueue();
        this.OnTarget();
    }



    void OnEnable()
    {
        RefreshRenderQueue();
        this.OnTarget();
    }

    public void RefreshRenderQueue()
    {
        // Zero means no queue has been applied yet. The next OnTarget, which Start and OnEnable
        // call right after this, therefore writes the queue even if it is unchanged.
        _lastQueue = 0;
    }

    /// <summary>
    /// 设置当前模型的层级为（期待绑定的模型的层级+偏移量）
    /// </summary>
    private void OnTarget()
    {
        if (this.m_target == null || this.m_target.drawCall == null)
        {
            return;
        }
        // Example: a widget queue of 3000 with FRONT and m_layerNum 1 gives 3001. BACK with
        // m_layerNum 2 gives 2998.
        int newQueue = this.m_target.drawCall.renderQueue;

        newQueue += this.m_order == RenderOrder.FRONT ? m_layerNum : -m_layerNum;
        // When the queue is unchanged, the material writes are skipped.
        if (this._lastQueue != newQueue)
        {
            this._lastQueue = newQueue;

            if ((this.m_type & RenderType.PARTICLES) != 0)
            {
                foreach (var particle in ps)
                {
                    if (particle == null)
                    {
                        continue;
                    }
                    Renderer ren = particle.GetComponent<Renderer>();
                    // Renderer.material gives this renderer its own material instance, so the
                    // queue change does not alter the shared asset.
                    ren.material.renderQueue = this._lastQueue;
                }
            }
            if ((this.m_type & RenderType.MESHES) != 0)
            {
                for (int i = 0; i < meshes.Count; i++)
                {
                    MeshFilter mesh = meshes[i];
                    if (mesh == null)
                    {
                        continue;
                    }
                    Renderer ren = mesh.GetComponent<Renderer>();
                    ren.material.renderQueue = this._lastQueue;
                }
                for (int i = 0; i < skinnedMeshs.Count; i++)
                {
                    SkinnedMeshRenderer skinnedMesh = skinnedMeshs[i];
                    if (skinnedMesh == null)
                    {
                        continue;
                    }
                    Renderer ren = skinnedMesh.GetComponent<Renderer>();
                    ren.material.renderQueue = this._lastQueue;
                }
            }
        }
    }

    private void Update()
    {
        // Polling every frame keeps the effect in step when the widget's draw call queue changes.
        // Because of the cache, unchanged frames cost only one comparison.
        if (Application.isPlaying)
            this.OnTarget();
    }
}
