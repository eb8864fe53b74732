/*
 * Collects sprite, texture, box and text quads into preallocated Unity meshes and submits them
 * once per frame with Graphics.DrawMesh. Initialize stores the rendering-parameter groups and sets
 * up the camera. AddInfo registers sprite sheets, texture files or an untextured slot, and grows
 * one mesh per texture in every group; SetRenderingParametersIndex then picks the group that later
 * Insert and Update calls write into. The quad Insert methods reserve vertices four at a time
 * through GetVertexIndex, fill positions, UVs and colours in CPU arrays and mark the mesh dirty.
 * Update refreshes the cached camera matrices, and DrawLists collapses leftover vertices, uploads
 * dirty arrays, draws, and rewinds auto-reset groups. Text goes a separate way: Insert2DFont32
 * queues records that DrawLists turns into glyph quads and then discards, so text must be queued
 * again every frame.
 */
using UnityEngine;

/// <summary>
/// Must sit on a GameObject that has a Camera, because Awake and Initialize both read
/// gameObject.camera. Nothing is drawn through Unity renderers: every mesh is submitted directly
/// from DrawLists with the matrix chosen for the camera type.
/// </summary>
public class SpriteRenderer : MonoBehaviour {
    /*
     * PUBLIC ENUMS
     */
	
	public enum CameraType {
		/// <summary>
		/// For both 2D values PreUpdateCachedMatrix leaves the camera cache as Awake set it, and
		/// DrawLists draws with SetCamera's matrix unchanged. Only this value gives newly
		/// initialised meshes the tight fixed bounds box instead of the huge one.
		/// </summary>
		CameraType2D,
		/// <summary>
		/// Handled like CameraType2D when the camera cache is refreshed, but DrawLists gives its
		/// meshes the huge bounds used for the 3D types.
		/// </summary>
		CameraType2DBefore,
		/// <summary>
		/// DrawLists replaces the draw matrix with the camera's cached local-to-world matrix.
		/// Vertices written in camera-local axes by the Insert3DSprite32 family therefore land back
		/// in world space. Insert3DBox32 also rotates its corners by the live camera for this
		/// value.
		/// </summary>
		CameraType3DUniverseSpace,
		/// <summary>
		/// DrawLists keeps SetCamera's matrix but overwrites its translation column every frame
		/// with the camera position plus RelCameraPosOffset. The CameraSpace inserts and the
		/// rectangle overloads of Insert3DBox32 turn quads with LookRotation for this value.
		/// </summary>
		CameraType3DCameraSpace
	};
    /// <summary>
    /// Chosen per rendering-parameter group. RebuildMeshLists maps each value to the shader field
    /// of the matching name. InitFontSystem sends Additive to FontblendingAdditiveShader and every
    /// other value to FontblendingAlphaShader.
    /// </summary>
    public enum Blending {
        None,
        Additive,
        Subtractive,
        Alpha,
        NoTextureAlpha,
        NoTextureAdditive,
        AlphaLit,
        NoTextureAlphaAdditive,
        AlphaAdditive,
        AlphaAdditiveRev
    };

	/*
	 * PUBLIC STRUCTS
	 */
	
    public struct RenderingParameters
    {
        /// <summary>
        /// Selects the shader for every material created for this group, both in the sprite meshes
        /// and in the per-layer font meshes.
        /// </summary>
        public Blending blending;
        /// <summary>
        /// Copied onto each material of the group. Unity orders transparent drawing by render
        /// queue, so groups are layered by this value and not by their position in the array.
        /// </summary>
        public int renderQueue;
        /// <summary>
        /// When true, DrawLists rewinds the group's vertex counters right after drawing, so quads
        /// must be inserted again every frame. When false, written quads keep being drawn every
        /// frame until ManualResetList rewinds them.
        /// </summary>
        public bool autoResetList;
        /// <summary>
        /// Capacity in quads of every mesh in the group: each mesh gets 4 vertices and 6 indices
        /// per quad, and inserts past it are dropped. The largest value across groups also sizes
        /// the glyph scratch array in InitFontSystem.
        /// </summary>
        public int quadCount;
    };
    /// <summary>
    /// One entry per registered sprite, texture file or untextured slot. The index that AddInfo
    /// returns is what the Insert and Update methods take as spriteIndex or scrIndex.
    /// </summary>
    public struct DrawData
    {
        /// <summary>
        /// Filled only by the SPRSpriteInfo overload of AddInfo. It supplies the reference pixel,
        /// pixel size, UV range and textureIndex used by the sprite inserts.
        /// </summary>
        public SPRSpriteInfo sprInfo;
        /// <summary>
        /// Filled only by the SCRTextureFile overload. It supplies the UV range, and for
        /// InsertSCRSky the texture pixel size.
        /// </summary>
        public SCRTextureFile scrInfo;
        /// <summary>
        /// Slot count of the selected group at registration time, which is the first slot the
        /// matching RebuildMeshLists call appends. Sprite inserts add sprInfo.textureIndex to it;
        /// SCR and box inserts use it as is.
        /// </summary>
        public int meshIndex;
    };

    /// <summary>
    /// One dynamic mesh per texture per group. Inserts write the CPU arrays, and DrawLists copies
    /// them into the Mesh only when they changed.
    /// </summary>
    private struct MeshListMesh
    {
        public Texture2D texture;
        /// <summary>
        /// Created per slot in RebuildMeshLists and destroyed in Release, so each group holds its
        /// own material even when groups share a texture.
        /// </summary>
        public Material material;
        public Mesh mesh;
        /// <summary>
        /// Counts vertices, not quads: GetVertexIndex adds 4 per reserved quad, so in that path it
        /// is the next free vertex index. DrawLists draws the slot only while this is non-zero.
        /// </summary>
        public int currFrameQuadIndex;
        /// <summary>
        /// Vertex count at the last rewind. DrawLists collapses the vertices from the current count
        /// up to this one, so quads from a busier frame do not stay on screen.
        /// </summary>
        public int prevFrameQuadIndex;
        /// <summary>
        /// quadCount × 4. GetVertexIndex refuses any quad once the counter reaches it.
        /// </summary>
        public int maxVertexCount;
        /// <summary>
        /// Vertex, UV and colour arrays all have maxVertexCount entries. They are indexed by the
        /// value GetVertexIndex returns plus 0 to 3.
        /// </summary>
        public Vector3[] verts;
        public Vector2[] uv;
        public Color32[] colors32;
        /// <summary>
        /// Built once with two triangles per quad and uploaded the first time DrawLists processes
        /// the slot. It covers all quadCount quads, so unused quads rely on their vertices being
        /// collapsed to a single point.
        /// </summary>
        public int[] triangleIndices;
        /// <summary>
        /// False until DrawLists has uploaded triangleIndices. A slot with this false is processed
        /// even when it has no quads, so every new mesh is initialised on its first frame.
        /// </summary>
        public bool trianglesSet;
        /// <summary>
        /// False whenever the CPU arrays changed since the last upload. Every insert and update
        /// sets it false, and DrawLists copies vertices, UVs and colours only while it is false.
        /// </summary>
        public bool vertexDataSet;
    };
    
	/*
	 * PUBLIC MEMBERS
	 */
	
	public const float PROJECTION_SCREEN_SIZE_WIDTH = 1280.0f;
	/// <summary>
	/// Universe space is 1280 by 720 units with +Y pointing down. SetCamera scales it onto the
	/// orthographic view, and the full-screen inserts place their corners relative to these
	/// extents.
	/// </summary>
	public const float PROJECTION_SCREEN_SIZE_HEIGHT = 720.0f;
	/// <summary>
	/// 1280 / 720 ≈ 1.778.
	/// </summary>
	public const float PROJECTION_SCREEN_ASPECT_RATIO = PROJECTION_SCREEN_SIZE_WIDTH / PROJECTION_SCREEN_SIZE_HEIGHT;
    /// <summary>
    /// Grown by RebuildDrawDataArray, which copies the old entries into a new, longer array on
    /// every AddInfo call. Indices already handed out therefore stay valid.
    /// </summary>
    public  DrawData[] drawData;					// Keeps track of the order in which sprites/textures are added to SpriteRenderer.
	
	/*
	 * PRIVATE MEMBERS
	 */

	const int MAX_TEXTURES = 9;
    const float FADE_OVERLAY_SLIGHTLY_LARGER_WIDTH = 10.0f; // HACK: to fix a strange boundary pixel issue
    const float FADE_OVERLAY_SLIGHTLY_LARGER_HEIGHT = 10.0f;
    /// <summary>
    /// Set only by InitializeLoader, before Initialize runs. It makes InitializeShaderAndGeometry
    /// look shaders up by name instead of reading them from GameController.GCO.
    /// </summary>
    bool IsLoader;
    Vector3 ClearVertex = new Vector3(0, 0, -1);
    /// <summary>
    /// SetCamera copies this and the next two values from GameController for orthographic cameras.
    /// The full-screen SCR and box inserts widen their quads by the pixel offsets on each side.
    /// </summary>
    private float LocalOverscanPixelX = 0;
    private float LocalOverscanPixelY = 0;
    private float LocalOverscan = 1.0f;
	
	/* MISC substitutes */
	
	public Vector3 RelCameraPosOffset = Vector3.zero;
    /// <summary>
    /// Rotation handed to SetTRS in SetCamera, so the universe matrices only translate and scale.
    /// </summary>
    Quaternion identityQuaternion = Quaternion.identity;
    /// <summary>
    /// Z axis for every AngleAxis call, so each zRot is a rotation in degrees within the XY plane.
    /// </summary>
    Vector3 forwardVector = Vector3.forward;
    /// <summary>
    /// Scratch rotation shared by the rotating inserts and updates. It holds only the most recent
    /// call's value; the Quaternion overload of Insert2DSprite32 uses its own parameter of the same
    /// name instead.
    /// </summary>
    Quaternion rotationQuat = Quaternion.identity;
	
	/* RENDERING */
	
    Camera renderCamera;
    /// <summary>
    /// Chooses how DrawLists builds the draw matrix and bounds, and how PreUpdateCachedMatrix and
    /// Insert3DBox32 behave.
    /// </summary>
    CameraType cameraType;
	/// <summary>
	/// Half-extents of the orthographic view in world units. SetCamera also reuses it as scratch
	/// and leaves it without the overscan factor.
	/// </summary>
	Vector2 screenSize;
    /// <summary>
    /// Matrix passed to every Graphics.DrawMesh call. SetCamera builds it for orthographic cameras;
    /// DrawLists replaces or patches it for the two 3D camera types.
    /// </summary>
    Matrix4x4 universeToCameraCoordMatrix;
    /// <summary>
    /// Same universe mapping as above but without the overscan factor. It is only used to derive
    /// NoOverscantoOverscan.
    /// </summary>
    Matrix4x4 universeToCameraCoordMatrixNoOverscan;
    /// <summary>
    /// Universe-to-universe correction applied by FromNormalToOverscan.
    /// </summary>
    Matrix4x4 NoOverscantoOverscan;
	Color32 whiteColor = (Color32)Color.white;
	/// <summary>
	/// World-to-local matrix of the camera. The 3D inserts use it through MultiplyVector, so
	/// translation comes only from subtracting cachedCameraPos before the multiply.
	/// </summary>
	Matrix4x4 cachedCameraMatrix;
	/// <summary>
	/// Camera local-to-world matrix. Only PreUpdateCachedMatrix sets it, so it stays at its default
	/// for the 2D camera types; DrawLists reads it only for CameraType3DUniverseSpace.
	/// </summary>
	Matrix4x4 cachedCameraMatrix2;
	/// <summary>
	/// Camera position subtracted from world points by the 3D inserts before they rotate into
	/// camera axes.
	/// </summary>
	Vector3 cachedCameraPos;

    /// <summary>
    /// Frame countdown after which LateUpdate2 runs SetCamera once more; at 0 nothing happens.
    /// </summary>
    int updateCameraAfterFrames = 0;

	/// <summary>
	/// Indexed [group][mesh slot]. Every group holds the same number of slots: Initialize starts
	/// them all empty and both RebuildMeshLists overloads grow all groups together.
	/// </summary>
	MeshListMesh[][] meshList;
	RenderingParameters[] renderParams;
	/// <summary>
	/// Group that inserts and updates write into. RebuildDrawDataArray also takes this group's slot
	/// count as meshIndex.
	/// </summary>
	int renderParamsIdx;
    /// <summary>
    /// drawData entry of the most recent AddInfo() call. All untextured box, octagon, ring and
    /// grid-line inserts draw into its mesh slot.
    /// </summary>
    int drawBoxDataIdx;

    /// <summary>
    /// Filled by InitializeShaderAndGeometry. RebuildMeshLists picks one of these shaders per group
    /// from its blending value when it creates materials.
    /// </summary>
    Shader blendingNoneShader;
    Shader blendingAdditiveShader;
    Shader blendingSubtractiveShader;
    Shader blendingAlphaShader;
    Shader blendingNoTextureAlphaShader;
    Shader blendingNoTextureAdditiveShader;
    Shader blendingAlphaLitShader;
    /// <summary>
    /// Filled by InitFontSystem from GameController.GCO and used only for the font-layer materials.
    /// </summary>
    Shader FontblendingAlphaShader;
    Shader FontblendingAdditiveShader;
    Shader blendingNoTextureAlphaAdditiveShader;
    Shader blendingAlphaAdditiveShader;
    Shader blendingAlphaAdditiveRevShader;
	
    /// <summary>
    /// Shared scratch corners. Every rectangle helper and most 3D inserts overwrite it, so its
    /// contents are valid only until the next call that builds corners.
    /// </summary>
    Vector3[] boxCorners = new Vector3[4];
	static SpriteRenderer singletonInstance;

    /// <summary>
    /// Passed as the layer argument of every Graphics.DrawMesh call. It holds the
    /// GameController.LAYER value given to Initialize, cast to int.
    /// </summary>
    int currentLayerMask;

    /// <summary>
    /// Stored by SetFadeOverlay together with the two fields below.
    /// </summary>
    public Color fadeOverlayColor;
    public float fadeOverlayAlphaIncrement;
    public int fadeOverlayIndex;

    /// <summary>
    /// Seeds the camera cache from this GameObject's own Camera, so the 3D inserts have a matrix
    /// before the first PreUpdateCachedMatrix. For the 2D camera types these values are never
    /// refreshed after this.
    /// </summary>
    void Awake ()
    {
        cachedCameraMatrix = gameObject.camera.transform.worldToLocalMatrix;
        cachedCameraPos = gameObject.camera.transform.position;
    }
    
#region Fontsystem

    /// <summary>
    /// One queued string for the current frame. DrawLists turns every record into glyph quads and
    /// then resets CurrentFontRecord, which discards them.
    /// </summary>
    private struct FontRecord
    {
        public string str;
        /// <summary>
        /// Index into TheFontMeshes, that is, which rendering-parameter layer the text is drawn in.
        /// </summary>
        public byte listnumber;
        public Vector3 pos;
        public Vector3 scale;
        /// <summary>
        /// BuildFontQuads puts color2 on the two glyph corners at -yMax and color1 on the two at
        /// -yMin, which gives a vertical gradient. The single-colour overload sets both to the same
        /// value.
        /// </summary>
        public Color32 color1;
        public Color32 color2;
        public FontStyle fontstyle;
        /// <summary>
        /// When true, BuildFontQuads shifts the start left by half the string's scaled advance
        /// width.
        /// </summary>
        public bool XCentered;
    }

    /// <summary>
    /// Per-layer glyph mesh. Its CPU arrays are sized for MaxQuads glyphs and its triangles are
    /// fixed at creation.
    /// </summary>
    private struct FontMesh
    {
        public Material material0;
        public Mesh m;
        public Vector3[] verts;
        public Vector2[] uv;
        public Color32[] colors32;
        public int MaxQuads;
        /// <summary>
        /// Glyph count drawn last frame. Quads between this frame's count and this one are
        /// collapsed before upload.
        /// </summary>
        public int LastCurrentQuads;
        /// <summary>
        /// Running glyph count for the current frame. BuildFontQuads appends from here, so several
        /// records share a layer in insertion order.
        /// </summary>
        public int CurrentQuads;
        /// <summary>
        /// Set by BuildFontQuads and cleared after DrawLists uploads the arrays, so an unchanged
        /// layer skips the copy.
        /// </summary>
        public bool MeshNeedUpdate;
        /// <summary>
        /// Rewritten every frame by DrawLists to whether the layer was submitted.
        /// </summary>
        public bool WasDrawnPreviousFrame;
    }
    /// <summary>
    /// One entry per rendering-parameter layer, created by InitFontSystem; it stays null until
    /// then, and DrawLists skips all text work while it is null.
    /// </summary>
    FontMesh[] TheFontMeshes;
    Font TFont0;
    /// <summary>
    /// Fixed-capacity queue of maxfontrecord entries. CurrentFontRecord is the fill level, and
    /// DrawLists empties the queue each frame.
    /// </summary>
    FontRecord[] TheFontRecord;
    int CurrentFontRecord;
    /// <summary>
    /// Glyph-info scratch shared by all strings. It is sized by the largest quadCount, and
    /// BuildFontQuads indexes it by character position, so no string may be longer than that.
    /// </summary>
    CharacterInfo[] Tci;
    /// <summary>
    /// Incremented from the font's texture-rebuild callback and reset to 0 at the start of each
    /// font pass in DrawLists.
    /// </summary>
    volatile int RebuildFontCpt;

    /// <summary>
    /// Registered on TFont0.textureRebuildCallback. A rebuild invalidates glyph UVs requested
    /// earlier, so DrawLists checks this count and requests every string again before building
    /// quads.
    /// </summary>
    void OnFontTextureRebuilt0()
    {
        RebuildFontCpt++;
    }

    /// <summary>
    /// Builds one glyph mesh per rendering-parameter entry, each with its own material on the
    /// font's atlas texture and a fixed triangle list, then hooks the rebuild callback. Blending is
    /// read from the renderParams field that Initialize stored, while capacity and render queue
    /// come from the renderingParams argument. Initialize must therefore run first, and the two
    /// arrays must line up index for index.
    /// </summary>
    public void InitFontSystem(Font f0, RenderingParameters[] renderingParams, int maxfontrecord)
    {
        FontblendingAlphaShader = GameController.GCO.FontBlendingAlpha_shader;
        FontblendingAdditiveShader = GameController.GCO.FontBlendingAlpha_shader;

        TFont0 = f0;
        int NumberOfOrderLayers = renderingParams.Length;
        TheFontMeshes = new FontMesh[NumberOfOrderLayers];
        // Insert2DFont32 ignores new strings once this fills up, until DrawLists empties it.
        TheFontRecord = new FontRecord[maxfontrecord];
        CurrentFontRecord = 0;
        int maxCharInString = 0;
        for (int j = 0; j < NumberOfOrderLayers; j++)
        {
            Shader ss = null;
            // Only Additive has a case of its own; Alpha and every other blending value take the
            // alpha font shader.
            switch (renderParams[j].blending)
            {
                case Blending.Additive:
                    ss = FontblendingAdditiveShader;
                    break;
                case Blending.Alpha:
                    ss = FontblendingAlphaShader;
                    break;
                default:
                    ss = FontblendingAlphaShader;
                    break;
            }
            TheFontMeshes[j].material0 = new Material(ss);
            // Every font layer samples the same atlas texture as the font's own material.
            TheFontMeshes[j].material0.mainTexture = f0.material.mainTexture;
            TheFontMeshes[j].material0.renderQueue = renderingParams[j].renderQueue;
            int QCount = renderingParams[j].quadCount;
            // Tracks the largest layer capacity, which sizes Tci once the loop ends.
            if(QCount > maxCharInString)
            {
                maxCharInString = QCount;
            }
            TheFontMeshes[j].verts = new Vector3[QCount * 4];
            int[] tmptris = new int[QCount * 6];
            TheFontMeshes[j].uv = new Vector2[QCount * 4];
            TheFontMeshes[j].colors32 = new Color32[QCount * 4];
            // Each vertex starts at (0,0,-1) with zero UV and white. This is the same collapsed
            // point DrawLists uses for unused glyph slots, so a fresh mesh draws nothing visible.
            for (int i = 0; i < 4 * QCount; i++)
            {
                TheFontMeshes[j].verts[i] = new Vector3(0, 0, -1);
                TheFontMeshes[j].uv[i] = Vector2.zero;
                TheFontMeshes[j].colors32[i] = (Color32)Color.white;
            }
            for (int i = 0; i < QCount; i++)
            {
                // Glyph corners are 0 and 1 on the -yMax edge and 2 and 3 on the -yMin edge (see
                // BuildFontQuads), so triangles 0-1-2 and 1-2-3 cover the quad. For glyph 2 the
                // indices are 8, 9, 10 and 9, 10, 11.
                tmptris[6 * i] = 4 * i;
                tmptris[6 * i + 1] = 4 * i + 1;
                tmptris[6 * i + 2] = 4 * i + 2;
                tmptris[6 * i + 3] = 4 * i + 1;
                tmptris[6 * i + 4] = 4 * i + 2;
                tmptris[6 * i + 5] = 4 * i + 3;
            }
            TheFontMeshes[j].m = new Mesh();
            TheFontMeshes[j].m.Clear();
            TheFontMeshes[j].m.vertices = TheFontMeshes[j].verts;
            TheFontMeshes[j].m.uv = TheFontMeshes[j].uv;
            TheFontMeshes[j].m.colors32 = TheFontMeshes[j].colors32;
            TheFontMeshes[j].m.triangles = tmptris;
            // Both counts start at 0, so DrawLists neither clears nor draws the layer until text
            // is queued.
            TheFontMeshes[j].CurrentQuads = TheFontMeshes[j].LastCurrentQuads = 0;
            TheFontMeshes[j].MaxQuads = QCount;
            TheFontMeshes[j].MeshNeedUpdate = false;
            Bounds b = TheFontMeshes[j].m.bounds;
            // The computed bounds of the collapsed vertices are replaced by a fixed box spanning
            // -1280 to 2560 in x and y and 0 to 1000 in z. It covers the 1280 by 720 universe with
            // wide margins and does not follow the glyphs.
            b.SetMinMax(new Vector3(-1280.0f, -1280.0f, 0.0f), new Vector3(2560f, 2560f, 1000));
            TheFontMeshes[j].m.bounds = b;
        }
        // One CharacterInfo slot per character of the longest string any layer can hold.
        Tci = new CharacterInfo[maxCharInString];
        TFont0.textureRebuildCallback += this.OnFontTextureRebuilt0;
    }

    public void Insert2DFont32(byte list, Vector3 pos, Vector3 scale, Color32 col, string str, FontStyle fs, bool xcentered=false)
    {
        // Full queue: the string is dropped without notice for this frame.
        if (CurrentFontRecord == TheFontRecord.Length)
        { 
			return;
		}
        // Only the string reference is kept; glyph lookup and quad building wait until DrawLists.
        TheFontRecord[CurrentFontRecord].str = str;
        TheFontRecord[CurrentFontRecord].listnumber = list;
        TheFontRecord[CurrentFontRecord].pos = pos;
        TheFontRecord[CurrentFontRecord].scale = scale;
        // A single colour fills both gradient ends, so the text is flat.
        TheFontRecord[CurrentFontRecord].color1 = TheFontRecord[CurrentFontRecord].color2 = col;
        TheFontRecord[CurrentFontRecord].fontstyle = fs;
        TheFontRecord[CurrentFontRecord].XCentered = xcentered;
        CurrentFontRecord++;
    }

    /// <summary>
    /// Two-colour variant: col2 goes to the -yMax edge of each glyph and col1 to the -yMin edge.
    /// With universe y growing downward, col2 is the top colour when the scale is positive.
    /// </summary>
    public void Insert2DFont32(byte list, Vector3 pos, Vector3 scale, Color32 col1, Color32 col2, string str, FontStyle fs, bool xcentered)
    {
		// Same capacity rule as the single-colour overload.
		if (CurrentFontRecord == TheFontRecord.Length)
		{ 
			return;
		}
        TheFontRecord[CurrentFontRecord].str = str;
        TheFontRecord[CurrentFontRecord].listnumber = list;
        TheFontRecord[CurrentFontRecord].pos = pos;
        TheFontRecord[CurrentFontRecord].scale = scale;
        TheFontRecord[CurrentFontRecord].color1 = col1;
        TheFontRecord[CurrentFontRecord].color2 = col2;
        TheFontRecord[CurrentFontRecord].fontstyle = fs;
        TheFontRecord[CurrentFontRecord].XCentered = xcentered;
        CurrentFontRecord++;
    }

    /// <summary>
    /// Asks the font to rasterise every character of the string at size 32 in the record's style.
    /// BuildFontQuads reads glyphs with the same size and style, so the two must stay in step or
    /// GetCharacterInfo will miss glyphs.
    /// </summary>
    void RequestFont(int n)
    {
        TFont0.RequestCharactersInTexture(TheFontRecord[n].str, 32, (TheFontRecord[n].fontstyle));
    }
    /// <summary>
    /// Appends one quad per character to the record's layer, starting at that layer's running
    /// CurrentQuads. Positions come from each glyph rectangle scaled by scale.x and scale.y, with y
    /// negated to suit the downward +Y of universe space. The pen moves right by each glyph's
    /// advance width.
    /// </summary>
    void BuildFontQuads(int n)
    {
        string TheString = TheFontRecord[n].str;
        byte LayerChoice = TheFontRecord[n].listnumber;
        Vector3 TheStringPos = TheFontRecord[n].pos;
        float fx = TheFontRecord[n].scale.x;
        float fy = TheFontRecord[n].scale.y;
        Color32 col = TheFontRecord[n].color1;
        Color32 col2 = TheFontRecord[n].color2;
        // Continues after quads already written this frame by earlier records in the same layer.
        int ck = TheFontMeshes[LayerChoice].CurrentQuads;
        float xlength = 0;
        // First pass sums advance widths for centring. For example, widths 10, 12 and 10 give 32,
        // so with scale.x 1 a centred string starts 16 units left of pos.x.
        for (int i = 0; i < TheString.Length; i++)
        {
            TFont0.GetCharacterInfo(TheString[i], out Tci[i], 32, TheFontRecord[n].fontstyle);
            xlength += Tci[i].width;
        }
        if (TheFontRecord[n].XCentered)
        {
            TheStringPos.x = TheStringPos.x - ((xlength * 0.5f) * fx); 
        }
        // Moves the origin 16 scaled units toward smaller y, half of the size 32 the glyphs were
        // requested at.
        TheStringPos.y = TheStringPos.y - (16f * fy);
        for (int i = 0; i < TheString.Length; i++)
        {
            // Characters past the layer's MaxQuads are skipped without moving the pen, so the rest
            // of this string and any later records in that layer are lost for the frame.
            if (ck < TheFontMeshes[LayerChoice].MaxQuads)
            {
                // Corner 0 is (xMin, -yMax) and corner 3 is (xMax, -yMin) relative to the pen. The
                // fixed triangle list built in InitFontSystem depends on this order.
                TheFontMeshes[LayerChoice].verts[4 * ck] = TheStringPos + new Vector3(Tci[i].vert.xMin * fx, -Tci[i].vert.yMax * fy, 0);
                TheFontMeshes[LayerChoice].verts[4 * ck + 1] = TheStringPos + new Vector3(Tci[i].vert.xMax * fx, -Tci[i].vert.yMax * fy, 0);
                TheFontMeshes[LayerChoice].verts[4 * ck + 2] = TheStringPos + new Vector3(Tci[i].vert.xMin * fx, -Tci[i].vert.yMin * fy, 0);
                TheFontMeshes[LayerChoice].verts[4 * ck + 3] = TheStringPos + new Vector3(Tci[i].vert.xMax * fx, -Tci[i].vert.yMin * fy, 0);
                // For glyphs stored rotated in the atlas, UV corners 1 and 2 are swapped so the
                // texture still lands upright on the quad.
                if (Tci[i].flipped == false)
                {
                    TheFontMeshes[LayerChoice].uv[4 * ck] = new Vector2(Tci[i].uv.xMin, Tci[i].uv.yMin);
                    TheFontMeshes[LayerChoice].uv[4 * ck + 1] = new Vector2(Tci[i].uv.xMax, Tci[i].uv.yMin);
                    TheFontMeshes[LayerChoice].uv[4 * ck + 2] = new Vector2(Tci[i].uv.xMin, Tci[i].uv.yMax);
                    TheFontMeshes[LayerChoice].uv[4 * ck + 3] = new Vector2(Tci[i].uv.xMax, Tci[i].uv.yMax);
                }
                else
                {
                    TheFontMeshes[LayerChoice].uv[4 * ck] = new Vector2(Tci[i].uv.xMin, Tci[i].uv.yMin);
                    TheFontMeshes[LayerChoice].uv[4 * ck + 2] = new Vector2(Tci[i].uv.xMax, Tci[i].uv.yMin);
                    TheFontMeshes[LayerChoice].uv[4 * ck + 1] = new Vector2(Tci[i].uv.xMin, Tci[i].uv.yMax);
                    TheFontMeshes[LayerChoice].uv[4 * ck + 3] = new Vector2(Tci[i].uv.xMax, Tci[i].uv.yMax);
                }
                TheFontMeshes[LayerChoice].colors32[4 * ck] = col2;
                TheFontMeshes[LayerChoice].colors32[4 * ck + 1] = col2;
                TheFontMeshes[LayerChoice].colors32[4 * ck + 2] = col;
                TheFontMeshes[LayerChoice].colors32[4 * ck + 3] = col;
                // Advances by the glyph's width, the same value summed above, so centring and
                // placement agree.
                TheStringPos = TheStringPos + new Vector3(Tci[i].width * fx, 0, 0);
                ck++;
            }
        }
        // Stores the running count for later records, and marks the layer for upload in DrawLists.
        TheFontMeshes[LayerChoice].CurrentQuads = ck;
        TheFontMeshes[LayerChoice].MeshNeedUpdate = true;
    }

#endregion

	/// <summary>
	/// Exposes the countdown that LateUpdate2 uses to run SetCamera once more after the given
	/// number of frames.
	/// </summary>
	public int cameraUpdateAfterFrames {
		get {
			return updateCameraAfterFrames;
		}
		set {
			updateCameraAfterFrames = value;
		}
	}
   
	/// <summary>
	/// Same as Initialize, but shaders are found by name. IsLoader has to be set here because
	/// Initialize calls InitializeShaderAndGeometry, which reads it.
	/// </summary>
	public void InitializeLoader(CameraType type, GameController.LAYER layer, int maxQuads, RenderingParameters[] renderingParams, int updateCamAfter = 2) {
        IsLoader = true;
		Initialize(type, layer, maxQuads, renderingParams, updateCamAfter);
	}
	
	/// <summary>
	/// Resets all registration state: drawData and every group's slot list start empty, so textures
	/// and sprites must be added with AddInfo afterwards. Shaders are loaded before any AddInfo
	/// call, because RebuildMeshLists creates materials from them. The camera is set up from this
	/// GameObject's own Camera.
	/// </summary>
	public void Initialize(CameraType type, GameController.LAYER layer, int maxQuads, RenderingParameters[] renderingParams, int updateCamAfter = 2) {
		updateCameraAfterFrames = updateCamAfter;
        // The array is kept by reference, so changes a caller makes to it later are seen by
        // DrawLists and by future AddInfo calls.
        renderParams = renderingParams;
        renderParamsIdx = 0;
        drawData = new DrawData[0];
		// One slot list per rendering-parameter entry, matching renderParams index for index.
		meshList = new MeshListMesh[renderingParams.Length][];
		for (int i = 0; i < renderingParams.Length; i++) {
            meshList[i] = new MeshListMesh[0];
        }
        boxCorners = new Vector3[4];
		InitializeShaderAndGeometry();
		/* Setup camera */
		SetCamera(gameObject.camera, type);
        // The LAYER enum value is used as the DrawMesh layer.
        currentLayerMask = (int)layer;
	}
    
    /*
     * SPRITE INFORMATION
     */
    
    public void GetSpriteInfoSize(ref Vector4 data, int spr){
    	// Packs the reference pixel into x and y and the pixel size into z and w. The Center
    	// inserts use z and w to shift by half the size.
    	data.x=drawData[spr].sprInfo.referencePixel.x;
    	data.y=drawData[spr].sprInfo.referencePixel.y;
    	data.z=drawData[spr].sprInfo.width;
    	data.w=drawData[spr].sprInfo.height;
    }
    
    /*
     * ADD INFORMATION
     */

    void RebuildDrawDataArray(SPRSpriteInfo[] sprs) {
        // Appends one entry per sprite, all with the same meshIndex: the selected group's current
        // slot count, read before RebuildMeshLists grows the lists. Each sprite then reaches its
        // own texture through sprInfo.textureIndex. For example, with 3 slots already present,
        // sprites added with two textures all get meshIndex 3, and one with textureIndex 1 draws
        // into slot 4.
        DrawData[] oldDrawData = drawData;
        drawData = new DrawData[oldDrawData.Length+sprs.Length];
        int i = 0;
        // Existing entries are copied by value, so their meshIndex values are kept.
        for(i=0;i<oldDrawData.Length;i++){
            drawData[i] = oldDrawData[i];
        }
        
        for (int j=0;j<sprs.Length;j++){
            drawData[j+i] = new DrawData();
            drawData[j+i].sprInfo = sprs[j];
            drawData[j+i].meshIndex = meshList[renderParamsIdx].Length; // Each SPR is going to have one texture
        }
    }
    
    /// <summary>
    /// Appends a single entry. The SCR inserts use its meshIndex directly, so the file draws with
    /// the first non-null texture passed alongside it.
    /// </summary>
    void RebuildDrawDataArray(SCRTextureFile scr) {
        DrawData[] oldDrawData = drawData;
        drawData = new DrawData[oldDrawData.Length+1];
        int i = 0;
        for(i=0;i<oldDrawData.Length;i++){
            drawData[i] = oldDrawData[i];
        }
        drawData[i] = new DrawData();
        drawData[i].scrInfo = scr;
        drawData[i].meshIndex = meshList[renderParamsIdx].Length; // Each SPR is going to have one texture
    }

    /// <summary>
    /// Grows drawData to resizeTo entries. The new entries carry no sprite or SCR data, only a
    /// meshIndex pointing at the slot that the following RebuildMeshLists(int) call creates.
    /// </summary>
    void RebuildDrawDataArray(int resizeTo) {
		/* Make copy of old draw data and create it with new size */
        DrawData[] oldDrawData = drawData;
        drawData = new DrawData[resizeTo];
        for (int i=0;i<oldDrawData.Length;i++){
            drawData[i] = oldDrawData[i];
        }
        for (int i=oldDrawData.Length;i<resizeTo;i++) {
            drawData[i] = new DrawData();
            drawData[i].meshIndex = meshList[renderParamsIdx].Length; 
        }
    }

    /// <summary>
    /// Appends one slot per non-null texture to every group, so each texture gets a separate
    /// material in each group, built with that group's shader, render queue and quadCount. Existing
    /// slots are copied over unchanged, keeping any quads already written this frame.
    /// </summary>
    void RebuildMeshLists(Texture2D[] textureArray) {
        // Only non-null textures add slots; nulls at the end of the array are ignored.
        int nonNullTextureCount = 0;
        for(int i = 0; i < textureArray.Length; i++){
            if(textureArray[i] != null) {
                nonNullTextureCount++;
            } 
        }   
        
        // Textures are taken from index 0 up to the non-null count, so every null must come after
        // all non-null entries. These editor-only checks log an error when that order is broken or
        // when every texture is null. For example, [A, null, B] counts 2 and would take A and the
        // null, never B.
        if(Application.isEditor){
	        if(nonNullTextureCount == 0) Debug.LogError("all textures are null.");
	        bool atLeastOneValueNotNull= false;
	        bool isNullAfterNonNull = false;
	        for(int i = textureArray.Length-1; i >= 0; i--){
	            if(textureArray[i] != null) {
	                atLeastOneValueNotNull = true;
	            } else {
	                if(atLeastOneValueNotNull) isNullAfterNonNull = true;
	            }
	        }   
	        if(isNullAfterNonNull) Debug.LogError("null textures exist before non-null textures.");
        }
        /* For each rendering parameters */
        for (int j = 0; j < renderParams.Length; j++) {
			/* Make copy of old meshlist and create it with new size */
            MeshListMesh[] oldMeshList = meshList[j];
            // Each group grows by the same count, which keeps all groups at equal slot counts.
            meshList[j] = new MeshListMesh[oldMeshList.Length+nonNullTextureCount];
            int textureIndex = 0;
            for(int i = 0; i < meshList[j].Length; i++) {
                /* Copy over old values */
                if(i < oldMeshList.Length) {
                    // Old slots keep their mesh, material and counters; the struct is copied by
                    // value into the new array.
                    meshList[j][i] = oldMeshList[i];
                } else {
                    meshList[j][i] = new MeshListMesh();
                    // New slots take textures in array order, one per new slot.
                    meshList[j][i].texture = textureArray[textureIndex];
                    textureIndex++;
                    Shader shaderToUse = null;
                    // The group's blending value picks the shader; a value without a case leaves
                    // it null.
                    switch(renderParams[j].blending) {
                        case Blending.None:
                            shaderToUse = blendingNoneShader;
                            break;
                        case Blending.Additive:
                            shaderToUse = blendingAdditiveShader; 
                            break;
                        case Blending.Subtractive:
                            shaderToUse = blendingSubtractiveShader;
                            break;
                        case Blending.Alpha:
                            shaderToUse = blendingAlphaShader;
                            break;
                        case Blending.NoTextureAlpha:
                            shaderToUse = blendingNoTextureAlphaShader;
                            break;
                        case Blending.NoTextureAdditive:
                            shaderToUse = blendingNoTextureAdditiveShader;
                            break;
                         case Blending.AlphaLit:
                            shaderToUse = blendingAlphaLitShader;
                            break;
                         case Blending.NoTextureAlphaAdditive:
                            shaderToUse = blendingNoTextureAlphaAdditiveShader;
                            break;
                        case Blending.AlphaAdditive:
                            shaderToUse = blendingAlphaAdditiveShader;
                            break;
                        case Blending.AlphaAdditiveRev:
                            shaderToUse = blendingAlphaAdditiveRevShader;
                            break;
                        default:
                            break;
                    }
                    // A fresh material per slot and group carries the texture and render queue, so
                    // groups sharing a texture still draw with their own blending.
                    meshList[j][i].material = new Material(shaderToUse);
                    meshList[j][i].material.mainTexture = meshList[j][i].texture;
                    meshList[j][i].material.renderQueue = renderParams[j].renderQueue;
                    // Capacity comes from the group, so one texture can have meshes of different
                    // sizes in different groups.
                    int QCount = renderParams[j].quadCount;
                    meshList[j][i].maxVertexCount = QCount * 4;
                    meshList[j][i].verts = new Vector3[4 * QCount];
                    meshList[j][i].uv = new Vector2[4 * QCount];
                    meshList[j][i].colors32 = new Color32[4 * QCount];
                    // Every vertex starts collapsed at (0,0,-1) with zero UV and opaque white, so
                    // untouched quads draw nothing visible.
                    for (int k = 0; k < 4 * QCount; k++) {
                        meshList[j][i].verts[k].x = 0;
                        meshList[j][i].verts[k].y = 0;
                        meshList[j][i].verts[k].z = -1;
                        meshList[j][i].uv[k].x = 0;
                        meshList[j][i].uv[k].y = 0;
                        meshList[j][i].colors32[k].r = 255;
                        meshList[j][i].colors32[k].g = 255;
                        meshList[j][i].colors32[k].b = 255;
                        meshList[j][i].colors32[k].a = 255;
                    }
                    // Corners are laid out as v = first corner, v+1 and v+2 its two neighbours,
                    // v+3 the opposite corner, which is the order every insert writes. Indices
                    // (v+2, v+1, v) and (v+3, v+1, v+2) split the quad along the v+1/v+2 diagonal;
                    // for quad 1 they are 6, 5, 4 and 7, 5, 6.
                    meshList[j][i].triangleIndices = new int[6 * QCount];
                    int nbcorner = 0;
                    for (int k = 0; k < QCount * 6; k += 6) {
                        meshList[j][i].triangleIndices[k] = nbcorner + 2;
                        meshList[j][i].triangleIndices[k + 1] = nbcorner + 1;
                        meshList[j][i].triangleIndices[k + 2] = nbcorner;
                        meshList[j][i].triangleIndices[k + 3] = nbcorner + 3;
                        meshList[j][i].triangleIndices[k + 4] = nbcorner + 1;
                        meshList[j][i].triangleIndices[k + 5] = nbcorner + 2;
                        nbcorner += 4;
                    }

                    // The Mesh starts empty; DrawLists uploads vertices and triangles on its first
                    // pass, since trianglesSet and vertexDataSet both start false.
                    meshList[j][i].mesh = new Mesh();
                    meshList[j][i].trianglesSet = false;
                    meshList[j][i].vertexDataSet = false;
                    
					// MarkDynamic tells Unity the mesh will be updated often. It is applied unless
					// GameController.AndroidTV is set.
					if(!GameController.AndroidTV) {
                    	// Hope this clears video memory of any previously stored data
                    	meshList[j][i].mesh.MarkDynamic();
					}
                    // Clearing here guarantees the first upload in DrawLists starts from an empty
                    // mesh.
                    meshList[j][i].mesh.Clear();
                }
            }
        }
    }
  
    /// <summary>
    /// Resizes every group to exactly resizeTo slots. New slots have no texture and otherwise match
    /// the texture overload. AddInfo() passes the current count plus one, adding a single
    /// untextured slot for box drawing.
    /// </summary>
    void RebuildMeshLists(int resizeTo) {
        /* For each rendering parameters */
        for (int j = 0; j < renderParams.Length; j++) {
			/* Make copy of old meshlist and create it with new size */
            MeshListMesh[] oldMeshList = meshList[j];
            // The new length replaces the old one, so a smaller resizeTo would drop trailing
            // slots.
            meshList[j] = new MeshListMesh[resizeTo];
            for (int i = 0; i < meshList[j].Length; i++) {
                /* Copy over old values */
                if(i < oldMeshList.Length) {
                    meshList[j][i] = oldMeshList[i];
                } else {
                    meshList[j][i] = new MeshListMesh();
                    // An untextured slot: the material gets a null main texture, so only shaders
                    // that do not sample a texture give useful results here.
                    meshList[j][i].texture = null;
                    Shader shaderToUse = null;
                    switch(renderParams[j].blending) {
                        case Blending.None:
                            shaderToUse = blendingNoneShader;
                            break;
                        case Blending.Additive:
                            shaderToUse = blendingAdditiveShader; 
                            break;
                        case Blending.Subtractive:
                            shaderToUse = blendingSubtractiveShader;
                            break;
                        case Blending.Alpha:
                            shaderToUse = blendingAlphaShader;
                            break;
                        case Blending.NoTextureAlpha:
                            shaderToUse = blendingNoTextureAlphaShader;
                            break;
                        case Blending.NoTextureAdditive:
                            shaderToUse = blendingNoTextureAdditiveShader;
                            break;
                         case Blending.AlphaLit:
                            shaderToUse = blendingAlphaLitShader;
                            break;
                         case Blending.NoTextureAlphaAdditive:
                            shaderToUse = blendingNoTextureAlphaAdditiveShader;
                            break;
                        case Blending.AlphaAdditive:
                            shaderToUse = blendingAlphaAdditiveShader;
                            break;
                        case Blending.AlphaAdditiveRev:
                            shaderToUse = blendingAlphaAdditiveRevShader;
                            break;
                        default:
                            break;
                    }
                    // Material setup, buffers and triangles match the texture overload, so box
                    // quads use the same corner layout as sprites.
                    meshList[j][i].material = new Material(shaderToUse);
                    meshList[j][i].material.mainTexture = meshList[j][i].texture;
                    meshList[j][i].material.renderQueue = renderParams[j].renderQueue;
                    int QCount = renderParams[j].quadCount;
                    meshList[j][i].maxVertexCount = QCount * 4;
                    meshList[j][i].verts = new Vector3[4 * QCount];
                    meshList[j][i].uv = new Vector2[4 * QCount];
                    meshList[j][i].colors32 = new Color32[4 * QCount];
                    for (int k = 0; k < 4 * QCount; k++) {
                        meshList[j][i].verts[k].x = 0;
                        meshList[j][i].verts[k].y = 0;
                        meshList[j][i].verts[k].z = -1;
                        meshList[j][i].uv[k].x = 0;
                        meshList[j][i].uv[k].y = 0;
                        meshList[j][i].colors32[k].r = 255;
                        meshList[j][i].colors32[k].g = 255;
                        meshList[j][i].colors32[k].b = 255;
                        meshList[j][i].colors32[k].a = 255;
                    }
                    // Same two-triangle pattern as the texture overload: (v+2, v+1, v) and (v+3,
                    // v+1, v+2) per quad.
                    meshList[j][i].triangleIndices = new int[6 * QCount];
                    int nbcorner = 0;
                    for (int k = 0; k < QCount * 6; k += 6) {
                        meshList[j][i].triangleIndices[k] = nbcorner + 2;
                        meshList[j][i].triangleIndices[k + 1] = nbcorner + 1;
                        meshList[j][i].triangleIndices[k + 2] = nbcorner;
                        meshList[j][i].triangleIndices[k + 3] = nbcorner + 3;
                        meshList[j][i].triangleIndices[k + 4] = nbcorner + 1;
                        meshList[j][i].triangleIndices[k + 5] = nbcorner + 2;
                        nbcorner += 4;
                    }
                    meshList[j][i].mesh = new Mesh();
                    meshList[j][i].trianglesSet = false;
                    meshList[j][i].vertexDataSet = false;
                    
					// Same MarkDynamic condition as the texture overload.
					if(!GameController.AndroidTV) {
                    	// Hope this clears video memory of any previously stored data
                    	meshList[j][i].mesh.MarkDynamic();
					}
                    
                    meshList[j][i].mesh.Clear();
                }
            }
        }
    }
    
    /// <summary>
    /// Returns the drawData index of the first sprite in sprs; sprite k of the array is then result
    /// + k. Draw data is rebuilt before the mesh lists because the new entries record the slot
    /// count from before the growth.
    /// </summary>
    public int AddInfo(SPRSpriteInfo[] sprs, params Texture2D[] textures) {
        int lastNumberOfDrawData = drawData.Length;
        // Must run before RebuildMeshLists, or meshIndex would point past the new slots.
        RebuildDrawDataArray(sprs);
        RebuildMeshLists(textures);
        return lastNumberOfDrawData;
    }
    
    /// <summary>
    /// Returns the scrIndex to pass to the SCR inserts for this texture file.
    /// </summary>
    public int AddInfo(SCRTextureFile scr, params Texture2D[] textures) {
        int lastNumberOfDrawData = drawData.Length;
        RebuildDrawDataArray(scr);
        RebuildMeshLists(textures);
        return lastNumberOfDrawData;
    }

    /// <summary>
    /// Adds one untextured slot and makes it the target of all box-style inserts. Calling it again
    /// moves them to the newer slot. It returns the new entry's index.
    /// </summary>
    public int AddInfo() {
        int lastNumberOfDrawData = drawData.Length;
        // Called before the mesh-list resize, so the new entry's meshIndex is the slot about to be
        // added.
        RebuildDrawDataArray(lastNumberOfDrawData + 1);
        RebuildMeshLists(meshList[renderParamsIdx].Length + 1);
        drawBoxDataIdx = lastNumberOfDrawData; // Assumes idx = [0] has mesh, if this becomes untrue consider fixing rebuild draw data arrays's meshIndex[i]
        return lastNumberOfDrawData;
    }
	
	/*
	 * RENDERING OPERATIONS
	 */
	
	public void SetRenderingParametersIndex(int index) {
		// The selection persists for every following insert and update until changed, and it also
		// decides which group's slot count AddInfo records.
		renderParamsIdx = index;
	}
	
	/// <summary>
	/// Refreshes the camera cache for the 3D camera types only. Update calls this once per frame,
	/// so 3D inserts made before this component's Update in a frame use the previous frame's
	/// camera.
	/// </summary>
	public void PreUpdateCachedMatrix () {
		if (cameraType != CameraType.CameraType2D && cameraType != CameraType.CameraType2DBefore) {
			cachedCameraMatrix = renderCamera.transform.worldToLocalMatrix;
			cachedCameraPos = renderCamera.transform.position;
            // Only CameraType3DUniverseSpace reads this matrix, as its draw matrix in DrawLists.
            cachedCameraMatrix2 = renderCamera.transform.localToWorldMatrix;
		}
	}

    /// <summary>
    /// Runs once per frame: refresh the camera cache, handle pending camera resets, then draw
    /// everything queued so far.
    /// </summary>
    void Update(){
            // The cache is refreshed before DrawLists, so the universe-space draw matrix matches
            // the camera of this frame.
            PreUpdateCachedMatrix();
            LateUpdate2();
    }
    
    void LateUpdate2() {
        // ScreenResolutionChanged is a shared static counter. Each renderer instance rebuilds its
        // camera matrices and uses up one count per frame while it is positive.
        if (GameController.ScreenResolutionChanged > 0) {
            GameController.ScreenResolutionChanged--;
            SetCamera(renderCamera, cameraType);
        }
        //Cam creation
        if (updateCameraAfterFrames > 0) {
            // With the default of 2, SetCamera runs again on the second Update after Initialize
            // and the countdown then stays at 0.
            updateCameraAfterFrames--;
            if (updateCameraAfterFrames == 0) {
                SetCamera(renderCamera, cameraType);
            }
        }
        // Drawing happens inside Update, after the camera handling above.
        DrawLists();
    }

    /// <summary>
    /// Fills the ten blending shader fields, either by name lookup when IsLoader is set or from
    /// GameController.GCO otherwise. Every Blending value used by a group needs a shader here,
    /// since RebuildMeshLists builds materials from whichever field the blending selects.
    /// </summary>
    public void InitializeShaderAndGeometry() {
        if (IsLoader)
        {
            blendingNoneShader = Shader.Find("ZalleVo/BlendingNone");
            blendingAdditiveShader = Shader.Find("ZalleVo/BlendingAdditive");
            blendingSubtractiveShader = Shader.Find("ZalleVo/BlendingSubtractive");
            blendingAlphaShader = Shader.Find("ZalleVo/BlendingAlpha");
            blendingNoTextureAdditiveShader = Shader.Find("ZalleVo/BlendingNoTextureAdditive");
            blendingNoTextureAlphaShader = Shader.Find("ZalleVo/BlendingNoTextureAlpha");
            blendingAlphaLitShader = Shader.Find("ZalleVo/BlendingAlphaLit");
            blendingNoTextureAlphaAdditiveShader = Shader.Find("ZalleVo/BlendingNoTextureAlphaAdditive");
            blendingAlphaAdditiveShader = Shader.Find("ZalleVo/BlendingAlphaAdditive");
            blendingAlphaAdditiveRevShader = Shader.Find("ZalleVo/BlendingAlphaAdditiveRev");
        }
        else
        {
            // Shaders come from the shared GameController object, so GameController.GCO must exist
            // before Initialize runs.
            blendingNoneShader = GameController.GCO.BlendingNone_shader;
            blendingAdditiveShader = GameController.GCO.BlendingAdditive_shader;
            blendingSubtractiveShader = GameController.GCO.BlendingSubstractive_shader;
            blendingAlphaShader = GameController.GCO.BlendingAlpha_shader;
            blendingNoTextureAdditiveShader = GameController.GCO.BlendingNoTextureAdditive_shader;
            blendingNoTextureAlphaShader = GameController.GCO.BlendingNoTextureAlpha_shader;
            blendingAlphaLitShader = GameController.GCO.BlendingAlphaLit_shader;
            blendingNoTextureAlphaAdditiveShader = GameController.GCO.BlendingNoTextureAlphaAdditive_shader;
            blendingAlphaAdditiveShader = GameController.GCO.BlendingAlphaAdditive_shader;
            blendingAlphaAdditiveRevShader = GameController.GCO.BlendingAlphaAdditiveRev_shader;
        }
    }

	
	/*
	 * CAMERA
	 */
	
	
	/* The universe coordinate system is like this:
	 * +Y is downwards
	 * +X is to the right.
	 * 
	 * +Z forward is where we'll define [1,X] and [1,Y] plane to be at 1 unit forward, Z = 1.
	 * This gives us 2 units to the left, and 2 units to the top of the screen.
	 * 
	 * The world coordinates that we wish to display at different precision (X,Y max) [1280, 720]
	 * are mapped onto this plane. Bigger, then the sprites will be rendered closer, and smaller it will be
	 * rendered further away. Luckily, the orthographic projection matrix doesn't actually do perspective so all things
	 * will appear the same size when moving the plane forward or backward ([0, 1] = [0, 640/360], [0, 2] = [0, 1280/720]) 
	 * 
	 * Therefore, the overscan coordinates [-40, -40] [1320, 760] are at Z = 1 when it's setup like this.
	 * 
	 */
	 
	public void FromNormalToOverscan(ref Vector3 input)
	{
		// Maps a universe point to the one that lands on the same screen position under the
		// overscan-scaled matrix. The centre (640, 360) stays fixed and offsets from it are
		// divided by the overscan factor k: with k = 2, x 0 becomes 320 and x 1280 becomes 960.
		// For k = 1, or for a perspective camera, the matrix is identity.
		input = NoOverscantoOverscan.MultiplyPoint3x4 (input);
	}
		 
	/// <summary>
	/// Stores the camera and type, then for orthographic cameras builds the universe-to-world
	/// matrix: translate to the top-left of the view and scale 1280 by 720 units onto it, negating
	/// y so universe +Y points down the screen. Perspective cameras get identity matrices.
	/// </summary>
	public void SetCamera(Camera cam, CameraType type) {
        renderCamera = cam;
        cameraType = type;
		if (cam.orthographic) {
            /* cameraData - orthographicSize;
             * Half of one unit in the universe coordinate system [1280, 720] is defined by this parameter.
             * At Z = 1, the screen boundaries will be, from origin: [-640 * cameraData.orthographicSize, 640 * cameraData.orthographicSize], [-360 * cameraData.orthographicSize, 360 * cameraData.orthographicSize]
             * Therefore, the total screen width will be 1280 * cameraData.orthographicSize, 720 * cameraData.orthographicSize
             * So for example, setting [1: orthographicSize] to 2 will mean that it should display 2560, 1440 rather than the normal 1280, 720.
             *  
             * For 2D cameras, simply update Z coordinates to get a zoom (Z moved forward is zoom in, Z moved back is zoom out).
             * Since Z appears as pixel scale in the orthographic projection matrix, lowering the Z coordinate makes the sprite appear bigger -- zoom in	
             */
            screenSize.x = cam.orthographicSize * cam.aspect;
            // Half-extents in world units: orthographic size 1 with aspect 16/9 gives 1.778 by 1.
            screenSize.y = cam.orthographicSize; 
            // The overscan factor scales only the extents used by the first matrix. A factor of
            // 1.1 spreads universe space 10% past each edge of the view; a factor below 1 pulls it
            // inward.
            screenSize *= GameController.AndroidTVOverscan;
            LocalOverscan = GameController.AndroidTVOverscan;
            LocalOverscanPixelX = GameController.AndroidTVOverscanOffsetPixelX;
            LocalOverscanPixelY = GameController.AndroidTVOverscanOffsetPixelY;
            const float unitScreenSizeWidth = PROJECTION_SCREEN_SIZE_WIDTH;
            const float unitScreenSizeHeight = PROJECTION_SCREEN_SIZE_HEIGHT;
            // Full view width and height, the targets for 1280 and 720 universe units.
            float screenSizeWidtx = 2.0f * screenSize.x;
            float screenSizeHeight = 2.0f * screenSize.y;
           {
                /* Universe coordinate system to camera coordinate system */
                universeToCameraCoordMatrix = Matrix4x4.identity;
                Quaternion q = identityQuaternion;
                // Universe (0,0) goes to (-sx, sy), the top-left of the view, and (1280, 720) to
                // (sx, -sy).
                Vector3 translate = new Vector3(-screenSize.x,screenSize.y,0);
                // With sx 1.778 and sy 1, the x scale is 3.556 / 1280 ≈ 0.00278 and the y scale is
                // -2 / 720 ≈ -0.00278. One unit is then the same size on both axes, and (640, 360)
                // lands on the centre.
                Vector3 scale = new Vector3(screenSizeWidtx/unitScreenSizeWidth, -1.0f * (screenSizeHeight/unitScreenSizeHeight), 1.0f);
                universeToCameraCoordMatrix.SetTRS(translate,q,scale);
                /* Universe coordinate system to camera coordinate system, without zoom*/
                screenSize.x = cam.orthographicSize * cam.aspect;
                // Extents are recomputed without the overscan factor, so the second matrix and any
                // later use of screenSize see the plain view size.
                screenSize.y = cam.orthographicSize; 
            }
            {
                /* Universe coordinate system to camera coordinate system */
                screenSizeWidtx = 2.0f * screenSize.x;
                // Same construction as above with the plain extents.
                screenSizeHeight = 2.0f * screenSize.y;
                universeToCameraCoordMatrixNoOverscan = Matrix4x4.identity;
                Quaternion q = identityQuaternion;
                Vector3 translate = new Vector3(-screenSize.x,screenSize.y,0);
                Vector3 scale = new Vector3(screenSizeWidtx/unitScreenSizeWidth, -1.0f * (screenSizeHeight/unitScreenSizeHeight), 1.0f);
                universeToCameraCoordMatrixNoOverscan.SetTRS(translate,q,scale);
            }
            // Applying the plain mapping and then undoing the overscan one gives the
            // universe-to-universe correction used by FromNormalToOverscan.
            NoOverscantoOverscan = universeToCameraCoordMatrix.inverse * universeToCameraCoordMatrixNoOverscan;
		} else {

			/* Unused */
			universeToCameraCoordMatrix = Matrix4x4.identity;
            // For perspective cameras all three matrices are identity. Vertices then go to
            // Graphics.DrawMesh unchanged, apart from DrawLists' 3D adjustments.
            universeToCameraCoordMatrixNoOverscan = Matrix4x4.identity;
			NoOverscantoOverscan = Matrix4x4.identity;
		}
	}
    
	/* 
	 * RENDERING INFORMATION WRITING
	 */
	 
    int GetVertexIndex(int meshIdx) {
        // Reserves one quad in the selected group's slot and returns its first vertex index, or -1
        // once maxVertexCount is reached. With quadCount 2 the calls return 0, then 4, then -1,
        // and the counter stays at 8, so later calls in the same frame also fail.
        int current = meshList[renderParamsIdx][meshIdx].currFrameQuadIndex;
        if (current >= meshList[renderParamsIdx][meshIdx].maxVertexCount) return -1;
        // The counter moves only on success, so a rejected quad costs nothing.
        meshList[renderParamsIdx][meshIdx].currFrameQuadIndex += 4; // ADD 4, Quad size
        return current;
    }
    
    /// <summary>
    /// Rewinds one group's counters without drawing, the same bookkeeping DrawLists does for
    /// auto-reset groups. The next frame that writes quads into a slot collapses everything past
    /// the new count; a slot that gets no quads is simply not drawn.
    /// </summary>
    public void ManualResetList(int index)
    {
        for (int i = 0; i < meshList[index].Length; i++)
        {
            // Remembers how far the slot was filled, so the clear in DrawLists knows which
            // vertices to collapse.
            meshList[index][i].prevFrameQuadIndex = meshList[index][i].currFrameQuadIndex;
            meshList[index][i].currFrameQuadIndex = 0;
        }
    }



 
   /// <summary>
   /// Per-frame submission. It first fixes the draw matrix for the camera type. Then, for every
   /// group and slot, it collapses leftover vertices, uploads changed arrays, draws if anything was
   /// reserved, and rewinds auto-reset groups. Text is built and drawn afterwards with the same
   /// matrix.
   /// </summary>
   public void DrawLists() {
        if (cameraType == CameraType.CameraType3DUniverseSpace) {
			// The cached camera-to-world matrix turns the camera-local vertices written by the 3D
			// inserts back into world space.
			universeToCameraCoordMatrix = cachedCameraMatrix2;
        }
		
		if (cameraType == CameraType.CameraType3DCameraSpace) {
            // Only the translation column changes, to the camera position plus RelCameraPosOffset;
            // w is set to 1 so it acts as a point. The rest of the matrix is what SetCamera left,
            // identity for a perspective camera.
            Vector4 relpos = RelCameraPosOffset + renderCamera.transform.position;
			relpos.w = 1;
			universeToCameraCoordMatrix.SetColumn(3, relpos);
		}
		
		for (int rp = 0; rp < renderParams.Length; rp++) {
			// The rewind flag is read per group, so groups can mix per-frame and persistent quads.
			bool resetMeshList = renderParams[rp].autoResetList;
			for (int i = 0; i < meshList[rp].Length; i++) {
                
                // A slot is processed when it has quads this frame or has never had its triangles
                // uploaded. Empty slots with triangles already set are skipped entirely, which
                // also leaves their prevFrameQuadIndex for the next clear.
                if (meshList[rp][i].currFrameQuadIndex != 0 || !meshList[rp][i].trianglesSet) {
                    int currIdx = meshList[rp][i].currFrameQuadIndex;
                    int prevIdx = meshList[rp][i].prevFrameQuadIndex;
					
                    /* Set vertex information to 0 in all recorded spaces */
                    for (int j = currIdx; j < prevIdx; j++) {
                        // Vertices from this frame's count up to last frame's move to (0,0,-1)
                        // with zero UV, collapsing leftover quads to a point. For example, 12
                        // vertices last frame and 4 now clears vertices 4 to 11. Colours are not
                        // touched.
                        meshList[rp][i].verts[j].x = 0;
                        meshList[rp][i].verts[j].y = 0;
                        meshList[rp][i].verts[j].z = -1;
                        meshList[rp][i].uv[j].x = 0;
                        meshList[rp][i].uv[j].y = 0;
                        // The clear changes arrays, so the upload below has to run even if no
                        // insert happened.
                        meshList[rp][i].vertexDataSet = false; // To double-check that this is applied and filtered to all objects (no object will cause artifacts)
                    }
					
					/* Fill uninitialized information */
                    if (!meshList[rp][i].vertexDataSet) {
                        /* Nothing should be changing in uv and the height and width of sprites... but just in case, update these values */
                        meshList[rp][i].mesh.vertices = meshList[rp][i].verts;
                        // Whole arrays are copied every time, including unused collapsed vertices,
                        // because the index list always covers all quadCount quads.
                        meshList[rp][i].mesh.uv = meshList[rp][i].uv;
                        meshList[rp][i].mesh.colors32 = meshList[rp][i].colors32;
                        // Triangles are uploaded once per slot; later frames only replace vertex
                        // data.
                        if (!meshList[rp][i].trianglesSet) {
                            meshList[rp][i].mesh.triangles = meshList[rp][i].triangleIndices;
                            meshList[rp][i].trianglesSet = true;
                            
							/* Recalculate bounds after adding indices */
							if (cameraType == CameraType.CameraType2D) {
								// Bounds are fixed once here rather than following the vertices.
								// CameraType2D gets a box around the 1280 by 720 universe with
								// wide margins.
								meshList[rp][i].mesh.RecalculateBounds();
								Bounds bounds = meshList[rp][i].mesh.bounds;
								bounds.SetMinMax(new Vector3(-1280.0f, -1280.0f, 0.0f), new Vector3(2560f, 2560f, 1000));
								meshList[rp][i].mesh.bounds = bounds;
							} else {
                                //arbitrary value
								meshList[rp][i].mesh.RecalculateBounds();
								// The other camera types get ±10,000,000 on every axis.
								Bounds bounds = meshList[rp][i].mesh.bounds;
								bounds.SetMinMax(new Vector3(-10000000.0f, -10000000.0f, -10000000.0f), new Vector3(10000000.0f, 10000000.0f, 10000000.0f));
								meshList[rp][i].mesh.bounds = bounds;
							}
                        }
                        // Set after the copy, so inserts later in the same frame mark it dirty
                        // again.
                        meshList[rp][i].vertexDataSet = true;
                    }
					
					/* If there is at least one quad to draw, you're good to go -- draw it */
                    if (meshList[rp][i].currFrameQuadIndex != 0) {
                        // Only slots with reserved quads are submitted, in group order and then
                        // slot order. Material render queues decide the actual draw order.
                        Graphics.DrawMesh(meshList[rp][i].mesh,universeToCameraCoordMatrix,meshList[rp][i].material,currentLayerMask);
                    }
                    
                    if(resetMeshList) {
                        // The count just drawn becomes the clear limit for the next frame.
                        meshList[rp][i].prevFrameQuadIndex = meshList[rp][i].currFrameQuadIndex;
                        meshList[rp][i].currFrameQuadIndex = 0;
                    }
                }
            }
        }
		
        // Text work runs only after InitFontSystem has created the layers.
        if (TheFontMeshes != null)
        {
            // Each record is requested once. If any request triggered an atlas rebuild, every
            // string is requested again, so all glyphs used this frame are in the rebuilt texture
            // before BuildFontQuads reads their UVs.
            RebuildFontCpt = 0;
            for (int i = 0; i < CurrentFontRecord; i++)
            {
                RequestFont(i);
            }
            if (RebuildFontCpt > 0)
            {
                for (int i = 0; i < CurrentFontRecord; i++)
                {
                    RequestFont(i);
                }
            }
            // Records are built in queue order, so earlier records take the lower glyph slots in
            // each layer.
            for (int i = 0; i < CurrentFontRecord; i++)
            {   
                BuildFontQuads(i);
            }

            for (int i = 0; i < TheFontMeshes.Length; i++)
            {
                // Glyph slots between this frame's count and last frame's are collapsed. For
                // example, 20 glyphs last frame and 15 now clears quads 15 to 19.
                for (int j = TheFontMeshes[i].CurrentQuads; j < TheFontMeshes[i].LastCurrentQuads; j++)
                {
                    TheFontMeshes[i].verts[j * 4] = new Vector3(0, 0, -1);
                    TheFontMeshes[i].verts[j * 4 + 1] = new Vector3(0, 0, -1);
                    TheFontMeshes[i].verts[j * 4 + 2] = new Vector3(0, 0, -1);
                    TheFontMeshes[i].verts[j * 4 + 3] = new Vector3(0, 0, -1);
                    TheFontMeshes[i].uv[j * 4] = Vector2.zero;
                    TheFontMeshes[i].uv[j * 4 + 1] = Vector2.zero;
                    TheFontMeshes[i].uv[j * 4 + 2] = Vector2.zero;
                    TheFontMeshes[i].uv[j * 4 + 3] = Vector2.zero;
                }
                TheFontMeshes[i].WasDrawnPreviousFrame = false;
                // Layers with no glyphs this frame are neither uploaded nor drawn.
                if (TheFontMeshes[i].CurrentQuads > 0)
                {
                    // The upload depends on BuildFontQuads having run for this layer; the collapse
                    // above is always followed by a rebuild here whenever anything is drawn.
                    if (TheFontMeshes[i].MeshNeedUpdate == true)
                    {
                        TheFontMeshes[i].m.vertices = TheFontMeshes[i].verts;
	                    TheFontMeshes[i].m.uv = TheFontMeshes[i].uv;
	                    TheFontMeshes[i].m.colors32 = TheFontMeshes[i].colors32;
                        TheFontMeshes[i].MeshNeedUpdate = false;
                    }
                    Graphics.DrawMesh(TheFontMeshes[i].m, universeToCameraCoordMatrix, TheFontMeshes[i].material0, currentLayerMask);
                    TheFontMeshes[i].WasDrawnPreviousFrame = true;
                }
                // The count just drawn becomes the collapse limit for the next frame, and the
                // running count restarts for the next frame's records.
                TheFontMeshes[i].LastCurrentQuads = TheFontMeshes[i].CurrentQuads;
                TheFontMeshes[i].CurrentQuads = 0;
            }
        }

        // Records are discarded whether or not a font system exists, so text has to be queued
        // again before every draw.
        CurrentFontRecord = 0;
	}
    
	
	/// <summary>
	/// Destroys every slot's material and drops its texture reference in all groups. Slot
	/// structure, meshes, counters and drawData stay in place, and nothing here recreates the
	/// materials.
	/// </summary>
	public void Release() {
		/* Free all alloated textures and materials in renderParams groups. Meshes are fine to keep. 
		 * Textures are created via UnityEngine.Resources.Load(...) : no need to destroy them manually,
		 * memory management takes care of these resources in this case.
		 */
		
		/* for each rendering parameters */
		for (int j = 0; j < renderParams.Length; j++) {
			// Every group is walked, since each holds its own material per texture.
			for (int i = 0; i < meshList[j].Length; i++) {
				/* if it's a resource related to the SpriteRenderer: kill it */
                UnityEngine.Object.Destroy(meshList[j][i].material);
                // Clearing the field after Destroy keeps the slot from holding a reference to a
                // destroyed material.
                meshList[j][i].material = null; // Unity garbage collector will do whatever it's internal stuff does and see that it refs 0 so destroy right away
				
				/* free texture field ref count, essentially */
                meshList[j][i].texture = null;
			}
			/* leave the mesh information in the garbage collector to handle */
		}
	}
	
#region Renderfunctions

    /* This function moves the faces of the heroes */
    public void Insert2DFace32(Vector3 universePosition, Vector3 scale, Color32 c32, int spriteIndex, int faceid)
    {
        // Face quads go into the sprite's texture slot, like any sprite insert.
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex

        // The quad is 80 units square times scale, centred on universePosition. Unlike the other
        // sprite inserts, the sprite's own size and reference pixel are ignored.
        Vector3 tl = universePosition;
        tl.x -= 40.0f * scale.x;
        tl.y -= 40.0f * scale.y;
        Vector3 br = tl;
        br.x += 80.0f * scale.x;
        br.y += 80.0f * scale.y;
        for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
        // 40 unit sprite
        float px = (float)(faceid & 7);
        // Faces form an 8 by 8 grid: faceid & 7 picks the column and faceid >> 3 the row, counted
        // from the top of the texture. For example, faceid 10 gives column 2, row 1, so UVs run
        // from (0.25, 0.875) to (0.375, 0.75).
        float py = (float)(faceid >> 3);
        px = 1.0f * px / 8.0f;
        py = 1.0f * py / 8.0f;
        // 128 / 1024 = 0.125, one eighth of the texture, so each cell matches the 1/8 step used
        // for px and py.
        float delta = 1.0f / 1024.0f;
        // V is measured down from 1, because Unity UVs start at the bottom of the texture while
        // rows are counted from the top.
        Vector2 uvp0 = new Vector2(px, 1.0f - py);
        Vector2 uvp1 = uvp0 + new Vector2(delta * 128, -delta * 128);


        // Corners follow the shared layout: v top-left, v+1 below it, v+2 to its right, v+3
        // opposite.
        meshList[renderParamsIdx][meshIdx].uv[v] = uvp0;
        meshList[renderParamsIdx][meshIdx].verts[v] = tl;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = uvp0.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = uvp1.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].x = tl.x;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].y = br.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].z = tl.z;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = uvp1;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = br;


        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = uvp1.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = uvp0.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].x = br.x;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].y = tl.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].z = tl.z;

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Square of sizetexture times scale centred on the position, showing the whole texture;
    /// flipped mirrors it horizontally by swapping the U ends. For example, sizetexture 64 with
    /// scale 1 at (100,100) gives corners (68,68) and (132,132).
    /// </summary>
    public void Insert2DTexture(Vector3 universePosition, Vector3 scale, Color32 c32, int spriteIndex, float sizetexture,bool flipped)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex

        Vector3 tl = universePosition;
        tl.x -= sizetexture*0.5f * scale.x;
        tl.y -= sizetexture*0.5f * scale.y;
        Vector3 br = tl;
        br.x +=  sizetexture * scale.x;
        br.y +=  sizetexture * scale.y;
        for (int i = 0; i < 4; ++i)
		{
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
		// UV (0,1) sits at the top-left because universe y grows downward while Unity's V grows
		// upward.
		Vector2 tcoordA=new Vector2(0,1);
        Vector2 tcoordB=new Vector2(1,0);
        if (flipped)
        {
            tcoordA = new Vector2(1, 1);
            tcoordB = new Vector2(0, 0);
        }
		meshList[renderParamsIdx][meshIdx].uv[v] = tcoordA;
        meshList[renderParamsIdx][meshIdx].verts[v] = tl;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = tcoordA.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = tcoordB.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].x = tl.x;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].y = br.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].z = tl.z;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = tcoordB;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = br;

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = tcoordB.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = tcoordA.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].x = br.x;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].y = tl.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].z = tl.z;

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Covers the 1280 by 720 area plus 8 units and the overscan pixel offsets on every side, at z
    /// = 1 and untinted. With zero offsets the corners are (-8,-8) and (1288,728).
    /// </summary>
    public void InsertSCRFullScreen(int scrIndex)
    {
        int meshIdx = drawData[scrIndex].meshIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;          // Don't bother if there's no room left for the vertex

        /* fill bottom left vertex: xmin, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v].x = drawData[scrIndex].scrInfo.minUV.x;
		// V is flipped: the top edge (y -8) samples maxUV.y and the bottom edge samples minUV.y.
		// Unity UVs start at the bottom of the texture, so this keeps the image upright on the
		// downward-y screen.
		meshList[renderParamsIdx][meshIdx].uv[v].y = drawData[scrIndex].scrInfo.maxUV.y;

		// The overscan offsets push each edge outward by the same amount, so the centre of the
		// quad stays at (640, 360).
		meshList[renderParamsIdx][meshIdx].verts[v] = new Vector3(-8 - LocalOverscanPixelX,-8 - LocalOverscanPixelY , 1);
		meshList[renderParamsIdx][meshIdx].colors32[v] = whiteColor;

        /* fill top left vertex: xmin, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v+1] = drawData[scrIndex].scrInfo.minUV;
		meshList[renderParamsIdx][meshIdx].verts[v+1] = new Vector3 (
			-8 - LocalOverscanPixelX, 
			PROJECTION_SCREEN_SIZE_HEIGHT + 8 + LocalOverscanPixelY, 
			1
		);
		
		meshList[renderParamsIdx][meshIdx].colors32[v+1] = whiteColor;

        /* fill top right vertex: xmax, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v+3].x = drawData[scrIndex].scrInfo.maxUV.x;
		meshList[renderParamsIdx][meshIdx].uv[v+3].y = drawData[scrIndex].scrInfo.minUV.y;
		
		meshList[renderParamsIdx][meshIdx].verts[v+3] = new Vector3(
			PROJECTION_SCREEN_SIZE_WIDTH + 8 + LocalOverscanPixelX, 
			PROJECTION_SCREEN_SIZE_HEIGHT + 8 + LocalOverscanPixelY, 
			1
		);
		
		meshList[renderParamsIdx][meshIdx].colors32[v+3] = whiteColor;


        /* fill bottom right vertex: xmax, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v+2] = drawData[scrIndex].scrInfo.maxUV;
		
		meshList[renderParamsIdx][meshIdx].verts[v+2] = new Vector3(
			PROJECTION_SCREEN_SIZE_WIDTH + 8 + LocalOverscanPixelX, 
			-8 - LocalOverscanPixelY, 
			1
		);
		
		meshList[renderParamsIdx][meshIdx].colors32[v+2] = whiteColor;

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!   
    }
    
    /// <summary>
    /// Same as InsertSCRFullScreen with the fixed 8-unit margin replaced by the caller's safe
    /// value. For example, safe 0 with zero offsets covers exactly (0,0) to (1280,720).
    /// </summary>
    public void InsertSCRFullScreenOverscan(int scrIndex, float safe)
    {
        int meshIdx = drawData[scrIndex].meshIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;          // Don't bother if there's no room left for the vertex

        /* fill bottom left vertex: xmin, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v].x = drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v].y = drawData[scrIndex].scrInfo.maxUV.y;

        // Margin and overscan offset add up on each side.
        meshList[renderParamsIdx][meshIdx].verts[v] = new Vector3(-safe - LocalOverscanPixelX, -safe - LocalOverscanPixelY, 1);
        meshList[renderParamsIdx][meshIdx].colors32[v] = whiteColor;

        /* fill top left vertex: xmin, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v + 1] = drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = new Vector3(
            -safe - LocalOverscanPixelX,
            PROJECTION_SCREEN_SIZE_HEIGHT + safe + LocalOverscanPixelY,
            1
        );

        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = whiteColor;

        /* fill top right vertex: xmax, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v + 3].x = drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 3].y = drawData[scrIndex].scrInfo.minUV.y;

        meshList[renderParamsIdx][meshIdx].verts[v + 3] = new Vector3(
            PROJECTION_SCREEN_SIZE_WIDTH + safe + LocalOverscanPixelX,
            PROJECTION_SCREEN_SIZE_HEIGHT + safe + LocalOverscanPixelY,
            1
        );

        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = whiteColor;


        /* fill bottom right vertex: xmax, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v + 2] = drawData[scrIndex].scrInfo.maxUV;

        meshList[renderParamsIdx][meshIdx].verts[v + 2] = new Vector3(
            PROJECTION_SCREEN_SIZE_WIDTH + safe + LocalOverscanPixelX,
            -safe - LocalOverscanPixelY,
            1
        );

        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = whiteColor;

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!   
    }

    /// <summary>
    /// Quad anchored at (x, y), sized 1280 × zoom by 720 × zoom, plus 8 units on each side, and
    /// tinted by col. For example, zoom 0.5 at (0,0) with zero overscan offsets spans (-8,-8) to
    /// (648,368).
    /// </summary>
    public void InsertSCRFullScreenZoomRGB(float x, float y, int scrIndex, float zoom, Color col)
    {
        int meshIdx = drawData[scrIndex].meshIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;          // Don't bother if there's no room left for the vertex

        float localSizeWitdh = PROJECTION_SCREEN_SIZE_WIDTH * zoom;
        float localSizeHeight = PROJECTION_SCREEN_SIZE_HEIGHT * zoom;
        // The tint is converted once and applied to all four corners.
        Color32 colr = (Color32)col;

        /* fill bottom left vertex: xmin, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v].x = drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v].y = drawData[scrIndex].scrInfo.maxUV.y;

        meshList[renderParamsIdx][meshIdx].verts[v] = new Vector3(x - 8 - LocalOverscanPixelX, y - 8 - LocalOverscanPixelY, 1);
        meshList[renderParamsIdx][meshIdx].colors32[v] = colr;

        /* fill top left vertex: xmin, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v + 1] = drawData[scrIndex].scrInfo.minUV;
        // The +16 restores the two 8-unit margins, because the anchor was already moved 8 units
        // back.
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = new Vector3(
            x - 8 - LocalOverscanPixelX,
            y - 8 + localSizeHeight + 16 + LocalOverscanPixelY,
            1
        );

        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = colr;

        /* fill top right vertex: xmax, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v + 3].x = drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 3].y = drawData[scrIndex].scrInfo.minUV.y;

        meshList[renderParamsIdx][meshIdx].verts[v + 3] = new Vector3(
            x - 8 + localSizeWitdh + 16 + LocalOverscanPixelX,
            y - 8 + localSizeHeight + 16 + LocalOverscanPixelY,
            1
        );

        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = colr;


        /* fill bottom right vertex: xmax, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v + 2] = drawData[scrIndex].scrInfo.maxUV;

        meshList[renderParamsIdx][meshIdx].verts[v + 2] = new Vector3(
            x - 8 + localSizeWitdh + 16 + LocalOverscanPixelX,
            y - 8 - LocalOverscanPixelY,
            1
        );

        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = colr;

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!   
    }

    /// <summary>
    /// Same as the single-zoom overload with separate factors: zoomx scales the 1280 width and
    /// zoomy the 720 height.
    /// </summary>
    public void InsertSCRFullScreenZoomRGB(float x, float y, int scrIndex, float zoomx, float zoomy, Color col)
    {
        int meshIdx = drawData[scrIndex].meshIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;          // Don't bother if there's no room left for the vertex

        // With zoomx 1 and zoomy 0.5 the quad is 1296 by 376 before the overscan offsets.
        float localSizeWitdh = PROJECTION_SCREEN_SIZE_WIDTH * zoomx;
        float localSizeHeight = PROJECTION_SCREEN_SIZE_HEIGHT * zoomy;
        Color32 colr = (Color32)col;

        /* fill bottom left vertex: xmin, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v].x = drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v].y = drawData[scrIndex].scrInfo.maxUV.y;

        meshList[renderParamsIdx][meshIdx].verts[v] = new Vector3(x - 8 - LocalOverscanPixelX, y - 8 - LocalOverscanPixelY, 1);
        meshList[renderParamsIdx][meshIdx].colors32[v] = colr;

        /* fill top left vertex: xmin, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v + 1] = drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = new Vector3(
            x - 8 - LocalOverscanPixelX,
            y - 8 + localSizeHeight + 16 + LocalOverscanPixelY,
            1
        );

        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = colr;

        /* fill top right vertex: xmax, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v + 3].x = drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 3].y = drawData[scrIndex].scrInfo.minUV.y;

        meshList[renderParamsIdx][meshIdx].verts[v + 3] = new Vector3(
            x - 8 + localSizeWitdh + 16 + LocalOverscanPixelX,
            y - 8 + localSizeHeight + 16 + LocalOverscanPixelY,
            1
        );

        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = colr;


        /* fill bottom right vertex: xmax, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v + 2] = drawData[scrIndex].scrInfo.maxUV;

        meshList[renderParamsIdx][meshIdx].verts[v + 2] = new Vector3(
            x - 8 + localSizeWitdh + 16 + LocalOverscanPixelX,
            y - 8 - LocalOverscanPixelY,
            1
        );

        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = colr;

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!   
    }

    /// <summary>
    /// Fixed 257 by 129 quad with its corner at universePosition and a caller-chosen UV window. u
    /// and v are measured from the top-left of the texture; tu and tv give the window size.
    /// </summary>
    public void InsertSCRLOGOPARTNER(Vector3 universePosition, int scrIndex, Color32 col,float u,float v,float tu,float tv)
    {
        int meshIdx = drawData[scrIndex].meshIndex;
        int v0 = GetVertexIndex(meshIdx);
        if (v0 < 0) return;          // Don't bother if there's no room left for the vertex

        // Converts v to Unity's bottom-up V. For example, u 0, v 0, tu 0.5, tv 0.25 samples V from
        // 1 down to 0.75 and U from 0 to 0.5.
        v = 1.0f - v;

        /* fill bottom left vertex: xmin, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v0].x = u;
        meshList[renderParamsIdx][meshIdx].uv[v0].y = v;
        meshList[renderParamsIdx][meshIdx].verts[v0] = universePosition;
        meshList[renderParamsIdx][meshIdx].colors32[v0] = col;

        /* fill top left vertex: xmin, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v0 + 1].x = u;
        meshList[renderParamsIdx][meshIdx].uv[v0 + 1].y = v-tv;
        meshList[renderParamsIdx][meshIdx].verts[v0 + 1] = universePosition;
        // Corner v0+1 takes the +y offset and v0+2 the +x offset, matching the shared layout in
        // which v0 and v0+3 are opposite.
        meshList[renderParamsIdx][meshIdx].verts[v0 + 1].y += 129;
        meshList[renderParamsIdx][meshIdx].colors32[v0 + 1] = col;

        /* fill bottom right vertex: xmax, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v0 + 2].x = u+tu;
        meshList[renderParamsIdx][meshIdx].uv[v0 + 2].y = v;
        meshList[renderParamsIdx][meshIdx].verts[v0 + 2] = universePosition;
        meshList[renderParamsIdx][meshIdx].verts[v0 + 2].x += 257;
        meshList[renderParamsIdx][meshIdx].colors32[v0 + 2] = col;


        /* fill top right vertex: xmax, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v0 + 3].x = u+tu;
        meshList[renderParamsIdx][meshIdx].uv[v0 + 3].y = v-tv;
        meshList[renderParamsIdx][meshIdx].verts[v0 + 3] = universePosition;
        meshList[renderParamsIdx][meshIdx].verts[v0 + 3].x += 257;
        meshList[renderParamsIdx][meshIdx].verts[v0 + 3].y += 129;
        meshList[renderParamsIdx][meshIdx].colors32[v0 + 3] = col;

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list! 
    }




    /// <summary>
    /// Quad of 1280 × zoomx by 720 × zoomy with its top-left at universePosition. No margins or
    /// overscan are applied, and it is untinted.
    /// </summary>
    public void InsertSCR(Vector3 universePosition, float zoomx, float zoomy, int scrIndex)
    {
        int meshIdx = drawData[scrIndex].meshIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;          // Don't bother if there's no room left for the vertex

        /* fill bottom left vertex: xmin, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v].x = drawData[scrIndex].scrInfo.minUV.x;
        // Same V flip as the full-screen variants: the top edge samples maxUV.y.
        meshList[renderParamsIdx][meshIdx].uv[v].y = drawData[scrIndex].scrInfo.maxUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition;
        meshList[renderParamsIdx][meshIdx].colors32[v] = whiteColor;

        /* fill top left vertex: xmin, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v + 1] = drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = universePosition;
        // With zoomy 1 the bottom edge lands 720 units below universePosition.
        meshList[renderParamsIdx][meshIdx].verts[v + 1].y += PROJECTION_SCREEN_SIZE_HEIGHT * zoomy;
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = whiteColor;

        /* fill top right vertex: xmax, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v + 3].x = drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 3].y = drawData[scrIndex].scrInfo.minUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = universePosition;
        meshList[renderParamsIdx][meshIdx].verts[v + 3].x += PROJECTION_SCREEN_SIZE_WIDTH * zoomx;
        meshList[renderParamsIdx][meshIdx].verts[v + 3].y += PROJECTION_SCREEN_SIZE_HEIGHT * zoomy;
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = whiteColor;


        /* fill bottom right vertex: xmax, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v + 2] = drawData[scrIndex].scrInfo.maxUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = universePosition;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].x += PROJECTION_SCREEN_SIZE_WIDTH * zoomx;
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = whiteColor;

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list! 
    }
    
	/// <summary>
	/// Same geometry as InsertSCR, tinted by col on all four corners.
	/// </summary>
	public void InsertSCRRgb(Vector3 universePosition, float zoomx, float zoomy, int scrIndex, Color col) {
		
		int meshIdx = drawData[scrIndex].meshIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;          // Don't bother if there's no room left for the vertex

        /* fill bottom left vertex: xmin, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v].x = drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v].y = drawData[scrIndex].scrInfo.maxUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition;
        meshList[renderParamsIdx][meshIdx].colors32[v] = (Color32)col;

        /* fill top left vertex: xmin, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v + 1] = drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = universePosition;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].y += PROJECTION_SCREEN_SIZE_HEIGHT * zoomy;
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = (Color32)col;

        /* fill top right vertex: xmax, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v + 3].x = drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 3].y = drawData[scrIndex].scrInfo.minUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = universePosition;
        meshList[renderParamsIdx][meshIdx].verts[v + 3].x += PROJECTION_SCREEN_SIZE_WIDTH * zoomx;
        meshList[renderParamsIdx][meshIdx].verts[v + 3].y += PROJECTION_SCREEN_SIZE_HEIGHT * zoomy;
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = (Color32)col;


        /* fill bottom right vertex: xmax, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v + 2] = drawData[scrIndex].scrInfo.maxUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = universePosition;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].x += PROJECTION_SCREEN_SIZE_WIDTH * zoomx;
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = (Color32)col;

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list! 
	}

    /// <summary>
    /// Sizes the quad from the texture's pixel dimensions times zoom rather than from the screen
    /// size. For example, a 512 by 256 texture at zoom 2 gives 1024 by 512 units.
    /// </summary>
    public void InsertSCRSky(Vector3 universePosition, float zoomx, float zoomy, int scrIndex)
    {
        int meshIdx = drawData[scrIndex].meshIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;          // Don't bother if there's no room left for the vertex


        // The anchor moves up-left by 8 units plus the overscan offsets, read straight from
        // GameController rather than from the local copies SetCamera keeps.
        universePosition.x -= 8.0f + GameController.AndroidTVOverscanOffsetPixelX;
        universePosition.y -= 8.0f + GameController.AndroidTVOverscanOffsetPixelY;


        /* fill bottom left vertex: xmin, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v].x = drawData[scrIndex].scrInfo.minUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v].y = drawData[scrIndex].scrInfo.maxUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition;
        meshList[renderParamsIdx][meshIdx].colors32[v] = whiteColor;

        /* fill top left vertex: xmin, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v + 1] = drawData[scrIndex].scrInfo.minUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = universePosition;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].y += (float)drawData[scrIndex].scrInfo.textureHeight * zoomy;
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = whiteColor;

        /* fill top right vertex: xmax, ymax */
        meshList[renderParamsIdx][meshIdx].uv[v + 3].x = drawData[scrIndex].scrInfo.maxUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 3].y = drawData[scrIndex].scrInfo.minUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = universePosition;
        meshList[renderParamsIdx][meshIdx].verts[v + 3].x += (float)drawData[scrIndex].scrInfo.textureWidth * zoomx;
        meshList[renderParamsIdx][meshIdx].verts[v + 3].y += (float)drawData[scrIndex].scrInfo.textureHeight * zoomy;
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = whiteColor;


        /* fill bottom right vertex: xmax, ymin */
        meshList[renderParamsIdx][meshIdx].uv[v + 2] = drawData[scrIndex].scrInfo.maxUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = universePosition;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].x += (float)drawData[scrIndex].scrInfo.textureWidth * zoomx;
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = whiteColor;

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list! 
    }

    /// <summary>
    /// Shifts the position by half the sprite's size before the normal insert, which still
    /// subtracts the reference pixel. For example, a 64 by 32 sprite with reference (0,0) at
    /// (100,100) spans (68,84) to (132,116).
    /// </summary>
    public void Insert2DSprite32Center(Vector3 universePosition, int spriteIndex)
    {
        Vector4 data = Vector4.zero;
    	GetSpriteInfoSize(ref data,spriteIndex);
        universePosition.x -= data.z * 0.5f;
        universePosition.y -= data.w * 0.5f;
        Insert2DSprite32(universePosition, spriteIndex);
    }
    
    /// <summary>
    /// Centres on the scaled size: half of width × zoom and height × zoom, before the scaled
    /// reference-pixel offset is applied.
    /// </summary>
    public void Insert2DSprite32CenterScale(Vector3 universePosition, float zoom, int spriteIndex)
    {
    	Vector4 data = Vector4.zero;
    	GetSpriteInfoSize(ref data,spriteIndex);
    	universePosition.x -= data.z * 0.5f * zoom;
        universePosition.y -= data.w * 0.5f * zoom;
        Vector3 scale = new Vector3(zoom, zoom, 1);
        Insert2DSprite32(universePosition, scale, spriteIndex);
    }
        /// <summary>
        /// Centred and uniformly scaled like the overload above, with all four corners tinted by
        /// col.
        /// </summary>
        public void Insert2DSprite32CenterScaleColor(Vector3 universePosition, float zoom, Color32 col, int spriteIndex)
    {
    	Vector4 data = Vector4.zero;
    	GetSpriteInfoSize(ref data,spriteIndex);
    	universePosition.x -= data.z * 0.5f * zoom;
        universePosition.y -= data.w * 0.5f * zoom;
        Vector3 scale = new Vector3(zoom, zoom, 1);
        Insert2DSprite32(universePosition,scale, col, spriteIndex);
    }

    /// <summary>
    /// No centring: only the reference pixel, scaled by zoom, is offset from universePosition.
    /// </summary>
    public void Insert2DSprite32ScaleColor(Vector3 universePosition, float zoom, Color32 col, int spriteIndex)
    {
        Vector3 scale = new Vector3(zoom, zoom, 1);
        Insert2DSprite32(universePosition, scale, col, spriteIndex);
    }
    /// <summary>
    /// Non-uniform centring: zoomx scales the width and reference x, zoomy the height and reference
    /// y.
    /// </summary>
    public void Insert2DSprite32CenterScale(Vector3 universePosition, float zoomx, float zoomy, int spriteIndex)
    {
    	Vector4 data = Vector4.zero;
    	GetSpriteInfoSize(ref data,spriteIndex);
    	universePosition.x -= data.z * 0.5f * zoomx;
        universePosition.y -= data.w * 0.5f * zoomy;
        Vector3 scale = new Vector3(zoomx, zoomy, 1);
        Insert2DSprite32(universePosition, scale, spriteIndex);
    }
    /// <summary>
    /// Non-uniform centring with a tint on all four corners.
    /// </summary>
    public void Insert2DSprite32CenterScaleColor(Vector3 universePosition, float zoomx, float zoomy, Color32 col, int spriteIndex)
    {
    	Vector4 data = Vector4.zero;
    	GetSpriteInfoSize(ref data,spriteIndex);
    	universePosition.x -= data.z * 0.5f * zoomx;
        universePosition.y -= data.w * 0.5f * zoomy;
        Vector3 scale = new Vector3(zoomx, zoomy, 1);
        Insert2DSprite32(universePosition, scale, col, spriteIndex);
    }
    
    /// <summary>
    /// Axis-aligned quad at native pixel size whose reference pixel sits on universePosition; the
    /// top-left takes startUV and the bottom-right endUV, untinted. For example, reference (16,32)
    /// and size 32 by 48 at (100,100) span (84,68) to (116,116).
    /// </summary>
    public void Insert2DSprite32(Vector3 universePosition, int spriteIndex) {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex

        // The reference pixel is measured from the sprite's top-left, so subtracting it gives the
        // top-left corner.
        Vector3 tl = universePosition;
        tl.x -= drawData[spriteIndex].sprInfo.referencePixel.x;
        tl.y -= drawData[spriteIndex].sprInfo.referencePixel.y;
        Vector3 br = tl;
        br.x += drawData[spriteIndex].sprInfo.width;
        br.y += drawData[spriteIndex].sprInfo.height;

        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = tl;
        meshList[renderParamsIdx][meshIdx].colors32[v] = whiteColor;

        // Corner v+1 (left edge, bottom) mixes startUV.x with endUV.y; v+2 (right edge, top) mixes
        // endUV.x with startUV.y.
        meshList[renderParamsIdx][meshIdx].uv[v+1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v+1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v+1].x = tl.x;
        meshList[renderParamsIdx][meshIdx].verts[v+1].y = br.y;
        meshList[renderParamsIdx][meshIdx].verts[v+1].z = tl.z;
        meshList[renderParamsIdx][meshIdx].colors32[v+1] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v+3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v+3] = br;
        meshList[renderParamsIdx][meshIdx].colors32[v+3] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v+2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v+2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v+2].x = br.x;
        meshList[renderParamsIdx][meshIdx].verts[v+2].y = tl.y;
        meshList[renderParamsIdx][meshIdx].verts[v+2].z = tl.z;
        meshList[renderParamsIdx][meshIdx].colors32[v+2] = whiteColor;
        

        // Marks the slot dirty, so DrawLists uploads this frame's arrays.
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    /// <summary>
    /// Puts the quad's top-left directly at universePosition, ignoring the reference pixel, and
    /// stretches the sprite's full UV range to tx by ty. A negative tx or ty keeps the native width
    /// or height; for example, tx 100 and ty -1 on a 32 by 48 sprite give a 100 by 48 quad.
    /// </summary>
    public void Insert2DSprite32Custom(Vector3 universePosition, float tx, float ty, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex

        Vector3 tl = universePosition;
        Vector3 br = tl;
        // Zero is taken as a size and gives a collapsed edge; only negative values fall back to
        // native size.
        if (tx < 0) br.x += drawData[spriteIndex].sprInfo.width;
        else br.x += tx;
        if (ty < 0) br.y += drawData[spriteIndex].sprInfo.height;
        else br.y += ty;
        

        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = tl;
        meshList[renderParamsIdx][meshIdx].colors32[v] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].x = tl.x;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].y = br.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].z = tl.z;
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = br;
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].x = br.x;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].y = tl.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].z = tl.z;
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = whiteColor;


        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }

    /// <summary>
    /// Centred like the plain Center overload, with all four corners tinted by c32.
    /// </summary>
    public void Insert2DSprite32Center(Vector3 universePosition, Color32 c32, int spriteIndex)
    {
        Vector4 data = Vector4.zero;
        GetSpriteInfoSize(ref data, spriteIndex);
        universePosition.x -= data.z * 0.5f;
        universePosition.y -= data.w * 0.5f;
        Insert2DSprite32(universePosition, c32, spriteIndex);
    }
    
    /// <summary>
    /// Same geometry as the untinted overload; c32 is written to all four corners before the UVs
    /// and positions.
    /// </summary>
    public void Insert2DSprite32(Vector3 universePosition, Color32 c32, int spriteIndex) {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex

        Vector3 tl = universePosition;
        tl.x -= drawData[spriteIndex].sprInfo.referencePixel.x;
        tl.y -= drawData[spriteIndex].sprInfo.referencePixel.y;
        Vector3 br = tl;
        br.x += drawData[spriteIndex].sprInfo.width;
        br.y += drawData[spriteIndex].sprInfo.height;
        for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}

        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = tl;

        meshList[renderParamsIdx][meshIdx].uv[v+1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v+1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v+1].x = tl.x;
        meshList[renderParamsIdx][meshIdx].verts[v+1].y = br.y;
        meshList[renderParamsIdx][meshIdx].verts[v+1].z = tl.z;

        meshList[renderParamsIdx][meshIdx].uv[v+3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v+3] = br;

        meshList[renderParamsIdx][meshIdx].uv[v+2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v+2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v+2].x = br.x;
        meshList[renderParamsIdx][meshIdx].verts[v+2].y = tl.y;
        meshList[renderParamsIdx][meshIdx].verts[v+2].z = tl.z;

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }

    /// <summary>
    /// Rotates the quad by zRot degrees about the sprite's reference pixel: corners are built
    /// relative to that pixel, turned about Z, then offset by universePosition. For example, zRot
    /// 90 turns corner (10,0) into (0,10).
    /// </summary>
    public void Insert2DSprite32(Vector3 universePosition, float zRot, int spriteIndex) {
		
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex
		
		/* Rotation happens around the reference in the quad data: little wierd, need standardization */
		rotationQuat = Quaternion.AngleAxis(zRot,forwardVector);
		// Corner 0 is the top-left relative to the reference; [1] adds the height, [2] the full
		// size and [3] the width. They are stored at v, v+1, v+3 and v+2 respectively.
		boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x; boxCorners[0].y = -drawData[spriteIndex].sprInfo.referencePixel.y; boxCorners[0].z = 0;
		boxCorners[1] = boxCorners[0]; boxCorners[1].y += drawData[spriteIndex].sprInfo.height;
		boxCorners[2] = boxCorners[0]; boxCorners[2] += new Vector3(drawData[spriteIndex].sprInfo.width,drawData[spriteIndex].sprInfo.height,0);
		boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
		// All four corners use the same rotation, so the quad keeps its shape and only turns.
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];

        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].colors32[v] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v+1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v+1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v+1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].colors32[v+1] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v+3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v+3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].colors32[v+3] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v+2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v+2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v+2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].colors32[v+2] = whiteColor;
        

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    

    /// <summary>
    /// Scales the sprite and its reference offset together, so the reference pixel stays on
    /// universePosition. For example, reference (16,32) at scale 2 puts the top-left 32 and 64
    /// units up-left of it.
    /// </summary>
    public void Insert2DSprite32(Vector3 universePosition, Vector3 scale, int spriteIndex) {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex

        Vector3 tl = universePosition;
        tl.x -= drawData[spriteIndex].sprInfo.referencePixel.x * scale.x;
        tl.y -= drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        Vector3 br = tl;
        br.x += drawData[spriteIndex].sprInfo.width* scale.x;
        br.y += drawData[spriteIndex].sprInfo.height* scale.y;

        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = tl;
        meshList[renderParamsIdx][meshIdx].colors32[v] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v+1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v+1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v+1].x = tl.x;
        meshList[renderParamsIdx][meshIdx].verts[v+1].y = br.y;
        meshList[renderParamsIdx][meshIdx].verts[v+1].z = tl.z;
        meshList[renderParamsIdx][meshIdx].colors32[v+1] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v+3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v+3] = br;
        meshList[renderParamsIdx][meshIdx].colors32[v+3] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v+2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v+2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v+2].x = br.x;
        meshList[renderParamsIdx][meshIdx].verts[v+2].y = tl.y;
        meshList[renderParamsIdx][meshIdx].verts[v+2].z = tl.z;
        meshList[renderParamsIdx][meshIdx].colors32[v+2] = whiteColor;
        

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }

    /// <summary>
    /// Scaled like the overload above, with all four corners tinted by c32.
    /// </summary>
    public void Insert2DSprite32(Vector3 universePosition, Vector3 scale, Color32 c32, int spriteIndex) {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex

        Vector3 tl = universePosition;
        tl.x -= drawData[spriteIndex].sprInfo.referencePixel.x * scale.x;
        tl.y -= drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        Vector3 br = tl;
        br.x += drawData[spriteIndex].sprInfo.width* scale.x;
        br.y += drawData[spriteIndex].sprInfo.height* scale.y;
        for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}

        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = tl;

        meshList[renderParamsIdx][meshIdx].uv[v+1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v+1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v+1].x = tl.x;
        meshList[renderParamsIdx][meshIdx].verts[v+1].y = br.y;
        meshList[renderParamsIdx][meshIdx].verts[v+1].z = tl.z;

        meshList[renderParamsIdx][meshIdx].uv[v+3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v+3] = br;

        meshList[renderParamsIdx][meshIdx].uv[v+2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v+2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v+2].x = br.x;
        meshList[renderParamsIdx][meshIdx].verts[v+2].y = tl.y;
        meshList[renderParamsIdx][meshIdx].verts[v+2].z = tl.z;
        

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!         
    }


    /// <summary>
    /// Same as the scaled, tinted Insert2DSprite32 but takes a float Color and converts it to
    /// Color32 once.
    /// </summary>
    public void Insert2DSprite(Vector3 universePosition, Vector3 scale, Color c, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex

        Vector3 tl = universePosition;
        tl.x -= drawData[spriteIndex].sprInfo.referencePixel.x * scale.x;
        tl.y -= drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        Vector3 br = tl;
        br.x += drawData[spriteIndex].sprInfo.width* scale.x;
        br.y += drawData[spriteIndex].sprInfo.height* scale.y;
        Color32 c32 = (Color32)c;
        for (int i = 0; i < 4; ++i)
        {
            meshList[renderParamsIdx][meshIdx].colors32[v + i] = c32;
        }

        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = tl;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].x = tl.x;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].y = br.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].z = tl.z;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = br;

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].x = br.x;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].y = tl.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].z = tl.z;


        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!         
    }
    /// <summary>
    /// Takes x placement from the sprite but stretches y over the full screen height plus an 8-unit
    /// margin and the overscan offset. x is also widened by the overscan offset on both sides.
    /// </summary>
    public void Insert2DSpriteOverscanY(Vector3 universePosition, Vector3 scale, Color c, int spriteIndex)
    {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex

        Vector3 tl = universePosition;
        tl.x -= drawData[spriteIndex].sprInfo.referencePixel.x * scale.x;
        tl.y -= drawData[spriteIndex].sprInfo.referencePixel.y * scale.y;
        Vector3 br = tl;
        br.x += drawData[spriteIndex].sprInfo.width* scale.x;
        br.y += drawData[spriteIndex].sprInfo.height* scale.y;

        // The computed tl.y and br.y above are overwritten, so scale.y and the sprite height have
        // no effect on the result.
        tl.y = -8.0f-GameController.AndroidTVOverscanOffsetPixelY;
        br.y = PROJECTION_SCREEN_SIZE_HEIGHT+8.0f+GameController.AndroidTVOverscanOffsetPixelY;
        // The offsets are read straight from GameController, not from the local copies SetCamera
        // keeps.
        tl.x -= GameController.AndroidTVOverscanOffsetPixelX;
        br.x += GameController.AndroidTVOverscanOffsetPixelX;

        Color32 c32 = (Color32)c;
        for (int i = 0; i < 4; ++i)
        {
            meshList[renderParamsIdx][meshIdx].colors32[v + i] = c32;
        }

        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = tl;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].x = tl.x;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].y = br.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1].z = tl.z;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = br;

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].x = br.x;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].y = tl.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2].z = tl.z;


        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!         
    }


    /// <summary>
    /// When flipped, x offsets are negated, so the quad mirrors around the reference pixel while
    /// the UVs stay the same and the texture shows reversed; rotation is applied after the mirror.
    /// For example, reference x 10, width 40 and scale 1 span x -10 to 30 normally and -30 to 10
    /// flipped.
    /// </summary>
    public void Insert2DSprite32(Vector3 universePosition, Vector3 scale, Color32 c32, float zRot, int spriteIndex, bool flipped) {
		
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex
		
		/* Rotation happens around the reference in the quad data: little wierd, need standardization */
		rotationQuat = Quaternion.AngleAxis(zRot, forwardVector);
        if (!flipped)
        {
            boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = -drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
            boxCorners[1] = boxCorners[0]; boxCorners[1].y += drawData[spriteIndex].sprInfo.height * scale.y;
            boxCorners[2] = boxCorners[0]; boxCorners[2] += new Vector3(drawData[spriteIndex].sprInfo.width * scale.x, drawData[spriteIndex].sprInfo.height * scale.y, 0);
            boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
        }
        else
        {
            boxCorners[0].x = (drawData[spriteIndex].sprInfo.referencePixel.x) * scale.x; boxCorners[0].y = -drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
            boxCorners[1] = boxCorners[0]; boxCorners[1].y += drawData[spriteIndex].sprInfo.height * scale.y;
            boxCorners[2] = boxCorners[0]; boxCorners[2] += new Vector3(-drawData[spriteIndex].sprInfo.width * scale.x, drawData[spriteIndex].sprInfo.height * scale.y, 0);
            boxCorners[3] = boxCorners[0]; boxCorners[3].x -= drawData[spriteIndex].sprInfo.width * scale.x;
        }
		// Rotation comes after the mirror, so a flipped sprite still turns in the same direction
		// for a given zRot.
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];

        for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
		
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v+1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v+1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v+1] = universePosition + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v+3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v+3] = universePosition + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v+2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v+2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v+2] = universePosition + boxCorners[3];
        

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }

	/// <summary>
	/// Builds the quad in the XZ plane (height along z), rotates it by the given quaternion, then
	/// moves each corner's z into y and zeroes z. This projects the rotated quad back onto the
	/// screen. For example, a 60° turn about X multiplies the on-screen height by cos 60° = 0.5.
	/// </summary>
	public void Insert2DSprite32(Vector3 universePosition, Vector3 scale, Color32 c32, Quaternion rotationQuat, int spriteIndex) {
		
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex
		
		// y is zero and the height runs along z, so rotations about X tilt the quad away from the
		// viewer.
		boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].z = -drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].y = 0;
		boxCorners[1] = boxCorners[0]; boxCorners[1].z += drawData[spriteIndex].sprInfo.height * scale.y;
		boxCorners[2] = boxCorners[0]; boxCorners[2] += new Vector3(drawData[spriteIndex].sprInfo.width * scale.x, 0, drawData[spriteIndex].sprInfo.height * scale.y);
		boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];
		// After the rotation, each corner's z becomes its screen y, which discards depth; any y
		// the rotation produced is dropped.
		boxCorners[0].y = boxCorners[0].z; boxCorners[0].z = 0;
		boxCorners[1].y = boxCorners[1].z; boxCorners[1].z = 0;
		boxCorners[2].y = boxCorners[2].z; boxCorners[2].z = 0;
		boxCorners[3].y = boxCorners[3].z; boxCorners[3].z = 0;
        for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
		
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v+1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v+1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v+1] = universePosition + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v+3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v+3] = universePosition + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v+2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v+2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v+2] = universePosition + boxCorners[3];
        

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    /// <summary>
    /// Writes four caller-given corners straight into the box slot in the shared order, untextured
    /// and untouched in UV. corners[3] must be opposite corners[0].
    /// </summary>
    public void Insert2DBox32(Vector3[] corners, Color32 c32)
    {
        // Uses the slot registered by the latest AddInfo(), whichever group is selected.
        int meshIdx = drawData[drawBoxDataIdx].meshIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex
        for (int i = 0; i < 4; ++i)
        {
            meshList[renderParamsIdx][meshIdx].colors32[v + i] = c32;
            meshList[renderParamsIdx][meshIdx].verts[v + i] = corners[i];
        }

        /* Just a quad */
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; 
    }
    /// <summary>
    /// Same as the Color32 overload, converting the float colour for each corner.
    /// </summary>
    public void Insert2DBox(Vector3[] corners, Color c)
    {
        int meshIdx = drawData[drawBoxDataIdx].meshIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex
        for (int i = 0; i < 4; ++i)
        {
            meshList[renderParamsIdx][meshIdx].colors32[v + i] = (Color32)c;
            meshList[renderParamsIdx][meshIdx].verts[v + i] = corners[i];
        }

        /* Just a quad */
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }
    /// <summary>
    /// Per-corner colours, so the box can carry a gradient; colors needs at least 4 entries.
    /// </summary>
    public void Insert2DBox32(Vector3[] corners, Color32[] colors)
    {
        int meshIdx = drawData[drawBoxDataIdx].meshIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex
        for (int i = 0; i < 4; ++i)
        {
            meshList[renderParamsIdx][meshIdx].colors32[v + i] = colors[i];
            meshList[renderParamsIdx][meshIdx].verts[v + i] = corners[i];
        }

        /* Just a quad */
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }
    /// <summary>
    /// Draws an octagon as a fan of 8 triangles around center. Each point sits at radius rayon
    /// scaled by its own factor a0 to a7. For example, rayon 10 with all factors 1 puts points at
    /// distance 10 on the axes and at (±7, ±7) on the diagonals.
    /// </summary>
    public void Insert2DOcto32(Vector3 center, float a0, float a1, float a2, float a3, float a4, float a5, float a6, float a7, float rayon, Color32 col1, Color32 col2)
    {
        Vector3[] corners = new Vector3[8];
        Color32[] colors = new Color32[8];
        corners[0] = new Vector3(0, -rayon, 0)*a0;
        // Diagonal points use 0.7 of the radius on each axis, close to the 0.707 of a true 45°
        // point.
        corners[1] = new Vector3(rayon * 0.7f, -rayon * 0.7f, 0)*a1;
        corners[2] = new Vector3(rayon, 0, 0)*a2;
        corners[3] = new Vector3(rayon * 0.7f, rayon * 0.7f, 0)*a3;
        corners[4] = new Vector3(0, rayon, 0)*a4;
        corners[5] = new Vector3(-rayon * 0.7f, rayon * 0.7f, 0)*a5;
        corners[6] = new Vector3(-rayon, 0, 0)*a6;
        corners[7] = new Vector3(-rayon * 0.7f, -rayon * 0.7f, 0)*a7;
        // Each point's colour moves from col1 toward col2 by the same factor that scales its
        // radius, so points pulled farther out are closer to col2.
        colors[0] = Color32.Lerp(col1, col2, a0);
        colors[1] = Color32.Lerp(col1, col2, a1);
        colors[2] = Color32.Lerp(col1, col2, a2);
        colors[3] = Color32.Lerp(col1, col2, a3);
        colors[4] = Color32.Lerp(col1, col2, a4);
        colors[5] = Color32.Lerp(col1, col2, a5);
        colors[6] = Color32.Lerp(col1, col2, a6);
        colors[7] = Color32.Lerp(col1, col2, a7);
        // Every rim point takes col2's alpha; the centre keeps col1 with its own alpha.
        colors[0].a = col2.a;
        colors[1].a = col2.a;
        colors[2].a = col2.a;
        colors[3].a = col2.a;
        colors[4].a = col2.a;
        colors[5].a = col2.a;
        colors[6].a = col2.a;
        colors[7].a = col2.a;
        // Uses the box slot. The arrays above are allocated on every call.
        int meshIdx = drawData[drawBoxDataIdx].meshIndex;
        for (int i = 0; i < 8; i++)
        {
            // Each of the 8 triangles reserves a full quad, so one octagon uses 8 quads of
            // capacity. If capacity runs out midway, the triangles already written are kept.
            int v = GetVertexIndex(meshIdx);
            if (v < 0) return;					// Don't bother if there's no room left for the vertex

            meshList[renderParamsIdx][meshIdx].colors32[v] = col1;

            meshList[renderParamsIdx][meshIdx].verts[v] = center;

            meshList[renderParamsIdx][meshIdx].colors32[v + 1] = colors[i];
            meshList[renderParamsIdx][meshIdx].verts[v + 1] = center + corners[i];

            // (i + 1) & 7 wraps point 7 back to point 0, closing the octagon.
            meshList[renderParamsIdx][meshIdx].colors32[v + 2] = colors[(i + 1) &7];
            meshList[renderParamsIdx][meshIdx].verts[v + 2] = center + corners[(i + 1) &7];

            // v+3 repeats v+2, so the second triangle of each quad is collapsed and only the
            // centre/rim triangle shows.
            meshList[renderParamsIdx][meshIdx].colors32[v + 3] = colors[(i + 1) &7];
            meshList[renderParamsIdx][meshIdx].verts[v + 3] = center + corners[(i + 1) &7];

        }

        /* Just a quad */
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }
    public void Insert2DBox(Vector3[] corners, Color[] colors)
    {
        int meshIdx = drawData[drawBoxDataIdx].meshIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex
        for (int i = 0; i < 4; ++i)
        {
            meshList[renderParamsIdx][meshIdx].colors32[v + i] = (Color32)colors[i];
            meshList[renderParamsIdx][meshIdx].verts[v + i] = corners[i];
        }

        /* Just a quad */
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Draws nb quads between consecutive pairs of offsets around center, for example inner and
    /// outer edge points. offset needs at least 2 × nb + 2 entries and colors nb + 1; nb 2 uses
    /// offsets 0 to 5 and colors 0 to 2. A closed ring needs its first pair repeated at the end.
    /// </summary>
    public void Insert2DRing32(Vector3 center,ref Vector3[] offset, ref Color32[] colors, int nb)
    {
        int j = 0;
        int meshIdx = drawData[drawBoxDataIdx].meshIndex;
        /* Just a quad */
        for (int i = 0; i < nb; i++)
        {
            // Each segment is one quad; a full slot stops the ring partway, keeping the segments
            // already written.
            int v = GetVertexIndex(meshIdx);
            if (v < 0) return;					// Don't bother if there's no room left for the vertex

            // Both points of pair i take colors[i], and both points of the next pair take
            // colors[i+1].
            meshList[renderParamsIdx][meshIdx].colors32[v] =    colors[i];
            meshList[renderParamsIdx][meshIdx].colors32[v + 1] = colors[i+1];
            meshList[renderParamsIdx][meshIdx].colors32[v + 2] = colors[i];
            meshList[renderParamsIdx][meshIdx].colors32[v + 3] = colors[i+1];

            // Pair j and pair j + 2 form the quad, with offset[j] and offset[j+3] as the opposite
            // corners.
            meshList[renderParamsIdx][meshIdx].verts[v] = center + offset[j];
            meshList[renderParamsIdx][meshIdx].verts[v + 1] = center + offset[j + 2];
            meshList[renderParamsIdx][meshIdx].verts[v + 2] = center + offset[j + 1];
            meshList[renderParamsIdx][meshIdx].verts[v + 3] = center + offset[j + 3];
            j += 2;
        }
        // The slot is marked dirty once after the loop, which covers every segment written.
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Rectangle helpers fill boxCorners as follows: [2] at the given corner, [0] height further
    /// down, [1] and [3] width to the right. [0] and [3] are then opposite, as the quad layout
    /// needs. For example, (10,20) with width 30 and height 40 gives [2] (10,20), [0] (10,60), [1]
    /// (40,60) and [3] (40,20).
    /// </summary>
    public void Insert2DBox32(float x, float y, float z, float width, float height, Color32 c32)
    {
        boxCorners[2].x = x; boxCorners[2].y = y; boxCorners[2].z = z;
        boxCorners[0] = boxCorners[2]; boxCorners[0].y += height;
        boxCorners[1] = boxCorners[0]; boxCorners[1].x += width;
        boxCorners[3] = boxCorners[2]; boxCorners[3].x += width;
        // boxCorners is then passed on and written straight into the box slot.
        Insert2DBox32(boxCorners, c32);
    }
    /// <summary>
    /// Same construction as the x, y, z overload, taking the corner as a Vector3.
    /// </summary>
    public void Insert2DBox32(Vector3 upperLeftCorner, float width, float height, Color32 color)
    {
        boxCorners[2] = upperLeftCorner;
        boxCorners[0] = boxCorners[2]; boxCorners[0].y += height;
        boxCorners[1] = boxCorners[0]; boxCorners[1].x += width;
        boxCorners[3] = boxCorners[2]; boxCorners[3].x += width;
        Insert2DBox32(boxCorners, color);
    }
    /// <summary>
    /// Grows the rectangle by the overscan offsets on every side. For example, (0,0) at 1280 by 720
    /// with offsets 20 and 10 becomes (-20,-10) at 1320 by 740.
    /// </summary>
    public void Insert2DBox32FullScreen(Vector3 upperLeftCorner, float width, float height, Color32 color)
    {
        upperLeftCorner.x -= LocalOverscanPixelX;
        upperLeftCorner.y -= LocalOverscanPixelY;
        width += LocalOverscanPixelX *2;
        height += LocalOverscanPixelY *2;
        
        boxCorners[2] = upperLeftCorner;
        boxCorners[0] = boxCorners[2]; boxCorners[0].y += height;
        boxCorners[1] = boxCorners[0]; boxCorners[1].x += width;
        boxCorners[3] = boxCorners[2]; boxCorners[3].x += width;
        Insert2DBox32(boxCorners, color);
    }

    /// <summary>
    /// Float-colour version of the Vector3 rectangle helper.
    /// </summary>
    public void Insert2DBox(Vector3 upperLeftCorner, float width, float height, Color color)
    {
        boxCorners[2] = upperLeftCorner;
        boxCorners[0] = boxCorners[2]; boxCorners[0].y += height;
        boxCorners[1] = boxCorners[0]; boxCorners[1].x += width;
        boxCorners[3] = boxCorners[2]; boxCorners[3].x += width;
        Insert2DBox(boxCorners, color);
    }
    /// <summary>
    /// Rectangle helper with per-corner colours: colors[i] goes to boxCorners[i], so colors[2]
    /// lands on the given corner.
    /// </summary>
    public void Insert2DBox32(float x, float y, float z, float width, float height, Color32[] colors)
    {
        boxCorners[2].x = x; boxCorners[2].y = y; boxCorners[2].z = z;
        boxCorners[0] = boxCorners[2]; boxCorners[0].y += height;
        boxCorners[1] = boxCorners[0]; boxCorners[1].x += width;
        boxCorners[3] = boxCorners[2]; boxCorners[3].x += width;
        Insert2DBox32(boxCorners, colors);
    }
    /// <summary>
    /// Same as the overload above with the corner as a Vector3.
    /// </summary>
    public void Insert2DBox32(Vector3 upperLeftCorner, float width, float height, Color32[] colors)
    {
        boxCorners[2] = upperLeftCorner;
        boxCorners[0] = boxCorners[2]; boxCorners[0].y += height;
        boxCorners[1] = boxCorners[0]; boxCorners[1].x += width;
        boxCorners[3] = boxCorners[2]; boxCorners[3].x += width;
        Insert2DBox32(boxCorners, colors);
    }
	
	/// <summary>
	/// Camera-facing quad: the offset from the cached camera position is rotated into camera axes,
	/// points behind the camera (negative z) are rejected with false, and the quad is laid out
	/// along camera x and y, so it always faces the camera. DrawLists maps the result back to world
	/// space for CameraType3DUniverseSpace.
	/// </summary>
	public bool Insert3DSprite32(Vector3 universePosition, int spriteIndex) {
		/* Make sure it's in the camera's view! */
        Vector3 ucoord = universePosition;
		// Subtracting the position first is needed because MultiplyVector applies only the
		// rotation and scale part of the matrix.
		Vector3 scoord = universePosition - cachedCameraPos;
		ucoord = cachedCameraMatrix.MultiplyVector(scoord);
		if (ucoord.z < 0) {
			return false;
		}
		
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex

        // Corners use y up here: the top edge sits reference.y above the point and the bottom edge
        // height below that.
        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width;

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].colors32[v] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = whiteColor;
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }

    /// <summary>
    /// Same as the overload above, plus a rotation of the corners by zRot degrees about the
    /// camera's view axis. It is skipped when zRot is exactly 0.
    /// </summary>
    public bool Insert3DSprite32(Vector3 universePosition, float zRot, int spriteIndex) {
		/* Make sure it's in the camera's view! */
        Vector3 ucoord = universePosition;
		Vector3 scoord = universePosition - cachedCameraPos;
		ucoord = cachedCameraMatrix.MultiplyVector(scoord);
		if (ucoord.z < 0) {
			return false;
		}
        
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
		// Rotation happens around the reference pixel, since the corners are relative to it.
		if (zRot != 0)
		{
			rotationQuat = Quaternion.AngleAxis(zRot, forwardVector);
			boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];
		}

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].colors32[v] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = whiteColor;
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }

    /// <summary>
    /// Camera-facing quad at native size with all four corners tinted by c32.
    /// </summary>
    public bool Insert3DSprite32(Vector3 universePosition, Color32 c32, int spriteIndex) {
		/* Make sure it's in the camera's view! */
        Vector3 ucoord = universePosition;
		Vector3 scoord = universePosition - cachedCameraPos;
		ucoord = cachedCameraMatrix.MultiplyVector(scoord);
		if (ucoord.z < 0) {
			return false;
		}
        
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex
		
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width;

		
        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }
    
    /// <summary>
    /// Writes four caller-given corners unchanged, with no camera transform or behind-camera test,
    /// and UVs from the sprite. box[3] must be opposite box[0].
    /// </summary>
    public bool Insert3DSprite32(Vector3 [] box, Color32 c32, int spriteIndex) {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex
		
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
			meshList[renderParamsIdx][meshIdx].verts[v+i] = box[i];
		}
		
        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }
    
    /// <summary>
    /// Moves four world corners (each WorldPos plus Offset) into camera-local axes and rejects the
    /// quad only when all four are behind the camera. Corners 0 to 3 are taken in order around the
    /// quad and stored at v, v+2, v+3 and v+1, so WorldPos[2] lands opposite WorldPos[0]. The
    /// colour is grey level l with full alpha.
    /// </summary>
    public bool Insert3DSpriteShadow(Vector3[] WorldPos, Vector3 Offset, int spriteIndex, byte l) {
		/* Make sure it's in the camera's view! */
		Offset -= cachedCameraPos;
		// Offset already has the camera position subtracted, so each corner becomes
		// camera-relative before the rotation.
		Vector3 p0 = cachedCameraMatrix.MultiplyVector(WorldPos[0]+Offset);
        Vector3 p1 = cachedCameraMatrix.MultiplyVector(WorldPos[1]+Offset);
        Vector3 p2 = cachedCameraMatrix.MultiplyVector(WorldPos[2]+Offset);
        Vector4 p3 = cachedCameraMatrix.MultiplyVector(WorldPos[3]+Offset);
        if (p0.z < 0 && p1.z < 0 && p2.z < 0 && p3.z < 0)
        {
            return false;
        }
        
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex
		
		// l sets red, green and blue alike, so 255 leaves the texture as it is and lower values
		// darken it.
		Color32 c32 = new Color32(l,l,l,255);
        
        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = p0;
        meshList[renderParamsIdx][meshIdx].colors32[v] = c32;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = p3;
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = c32;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = p2;
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = c32;

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = p1;
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = c32;
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }
    /// <summary>
    /// Turns four offsets by qcar around poscenter, then moves them into camera axes; the quad is
    /// rejected only when all corners are behind the camera. of1 and of4 end up opposite (v and
    /// v+3), of3 at v+1 and of2 at v+2.
    /// </summary>
    public bool Insert3DSpark(Vector3 poscenter,Quaternion qcar, Vector3 of1, Vector3 of2, Vector3 of3, Vector3 of4, int spriteIndex, byte l)
    {
        /* Make sure it's in the camera's view! */
        of1 = poscenter + (qcar * of1) - cachedCameraPos;
        of2 = poscenter + (qcar * of2) - cachedCameraPos;
        of3 = poscenter + (qcar * of3) - cachedCameraPos;
        of4 = poscenter + (qcar * of4) - cachedCameraPos;
        Vector3 p0 = cachedCameraMatrix.MultiplyVector(of1);
        Vector3 p1 = cachedCameraMatrix.MultiplyVector(of2);
        Vector3 p2 = cachedCameraMatrix.MultiplyVector(of3);
        Vector4 p3 = cachedCameraMatrix.MultiplyVector(of4);
        if (p0.z < 0 && p1.z < 0 && p2.z < 0 && p3.z < 0)
        {
            return false;
        }

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex

        // Same grey tint rule as Insert3DSpriteShadow: l on all three colour channels with full
        // alpha.
        Color32 c32 = new Color32(l, l, l, 255);

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = p0;
        meshList[renderParamsIdx][meshIdx].colors32[v] = c32;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = p2;
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = c32;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = p3;
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = c32;

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = p1;
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = c32;

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!

        return true;
    }
    /// <summary>
    /// Flat diamond on the XZ plane around universePosition: corners at +z, +x, -z and -x by rayon,
    /// raised by oy, then moved into camera axes. For example, rayon 2 at the origin gives (0,0,2),
    /// (2,0,0), (0,0,-2) and (-2,0,0). Stored at v, v+2, v+3 and v+1, so +z and -z are opposite.
    /// </summary>
    public bool Insert3DSpriteShadow(Vector3 universePosition,float rayon, int spriteIndex,float l,float oy)
    {
        /* Make sure it's in the camera's view! */
        Color32 c32 = (Color32)new Color(l,l,l,1);

        Vector3 p0 = universePosition;
        Vector3 p1 = universePosition;
        Vector3 p2 = universePosition;
        Vector3 p3 = universePosition;
        p0.z +=rayon;
        p1.x +=rayon;
        p2.z -=rayon;
        p3.x -=rayon;
        p0.y +=oy;
        p1.y +=oy;
        p2.y +=oy;
        p3.y +=oy;
		p0 -= cachedCameraPos;
		p1 -= cachedCameraPos;
		p2 -= cachedCameraPos;
		p3 -= cachedCameraPos;
		p0 = cachedCameraMatrix.MultiplyVector(p0);
		p1 = cachedCameraMatrix.MultiplyVector(p1);
		p2 = cachedCameraMatrix.MultiplyVector(p2);
		p3 = cachedCameraMatrix.MultiplyVector(p3);
        // Visible as long as at least one corner is in front of the camera.
        if (p0.z < 0 && p1.z < 0 && p2.z < 0 && p3.z < 0)
        {
            return false;
        }
        
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex

        
        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = p0;
        meshList[renderParamsIdx][meshIdx].colors32[v] = c32;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = p3;
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = c32;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = p2;
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = c32;

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = p1;
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = c32;
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
        return true;
    }
    /// <summary>
    /// Transforms the caller's points array in place, so afterwards it holds camera-local positions
    /// and must be refilled before reuse. The quad goes into the box slot with no behind-camera
    /// test, and points[3] must be opposite points[0].
    /// </summary>
    public void Insert3DGridLine(Vector3[] points, Color32 col )
    {
        points[0] -= cachedCameraPos;
        points[1] -= cachedCameraPos;
        points[2] -= cachedCameraPos;
        points[3] -= cachedCameraPos;
        points[0] = cachedCameraMatrix.MultiplyVector(points[0]);
        points[1] = cachedCameraMatrix.MultiplyVector(points[1]);
        points[2] = cachedCameraMatrix.MultiplyVector(points[2]);
        points[3] = cachedCameraMatrix.MultiplyVector(points[3]);
        // The box slot is used, so this line quad draws with the untextured material.
        int meshIdx = drawData[drawBoxDataIdx].meshIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex
        
        meshList[renderParamsIdx][meshIdx].verts[v] = points[0];
        meshList[renderParamsIdx][meshIdx].colors32[v] = col ;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = points[1];
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = col ;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = points[2];
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = col ;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = points[3];
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = col ;

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    /// <summary>
    /// Same in-place camera transform as Insert3DGridLine, but textured from the sprite. points[1]
    /// takes (endUV.x, startUV.y) and points[2] takes (startUV.x, endUV.y).
    /// </summary>
    public void Insert3DGridSprite(Vector3[] points, Color32 col, int spriteIndex)
    {
        points[0] -= cachedCameraPos;
        points[1] -= cachedCameraPos;
        points[2] -= cachedCameraPos;
        points[3] -= cachedCameraPos;
        points[0] = cachedCameraMatrix.MultiplyVector(points[0]);
        points[1] = cachedCameraMatrix.MultiplyVector(points[1]);
        points[2] = cachedCameraMatrix.MultiplyVector(points[2]);
        points[3] = cachedCameraMatrix.MultiplyVector(points[3]);
        
        // The sprite's own slot is used, unlike Insert3DGridLine.
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex
        
        meshList[renderParamsIdx][meshIdx].verts[v] = points[0];
        meshList[renderParamsIdx][meshIdx].colors32[v] = col ;
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = points[1];
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = col ;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = points[2];
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = col ;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = points[3];
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = col ;
        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    /// <summary>
    /// Like Insert3DGridSprite, with the UVs turned in quarter steps by rotate. The same in-place
    /// transform of points applies, and a Vector2[4] is allocated per call.
    /// </summary>
    public void Insert3DGridSpriteRotate(Vector3[] points, Color32 col, int spriteIndex,int rotate)
    {
        points[0] -= cachedCameraPos;
        points[1] -= cachedCameraPos;
        points[2] -= cachedCameraPos;
        points[3] -= cachedCameraPos;
        points[0] = cachedCameraMatrix.MultiplyVector(points[0]);
        points[1] = cachedCameraMatrix.MultiplyVector(points[1]);
        points[2] = cachedCameraMatrix.MultiplyVector(points[2]);
        points[3] = cachedCameraMatrix.MultiplyVector(points[3]);
        
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex
        
        meshList[renderParamsIdx][meshIdx].verts[v] = points[0];
        meshList[renderParamsIdx][meshIdx].colors32[v] = col ;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = points[1];
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = col ;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = points[2];
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = col ;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = points[3];
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = col ;
        // uv1 holds the unrotated assignment used by case 0, in the same order as
        // Insert3DGridSprite.
        Vector2[] uv1 = new Vector2[4];
        uv1[0] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        uv1[1].x = drawData[spriteIndex].sprInfo.endUV.x;
        uv1[1].y = drawData[spriteIndex].sprInfo.startUV.y;
        uv1[2].x = drawData[spriteIndex].sprInfo.startUV.x;
        uv1[2].y = drawData[spriteIndex].sprInfo.endUV.y;
        uv1[3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        // Each case hands the four UVs to different corners; for example, rotate 1 gives corner v
        // the UV that corner v+2 has at rotate 0. Values outside 0 to 3 leave the slot's previous
        // UVs in place.
        switch (rotate)
        {
            case 0:
                meshList[renderParamsIdx][meshIdx].uv[v] = uv1[0];
                meshList[renderParamsIdx][meshIdx].uv[v + 1] = uv1[1];
                meshList[renderParamsIdx][meshIdx].uv[v + 2] = uv1[2];
                meshList[renderParamsIdx][meshIdx].uv[v + 3] = uv1[3];
                break;
            case 1:
                meshList[renderParamsIdx][meshIdx].uv[v] = uv1[2];
                meshList[renderParamsIdx][meshIdx].uv[v + 1] = uv1[0];
                meshList[renderParamsIdx][meshIdx].uv[v + 2] = uv1[3];
                meshList[renderParamsIdx][meshIdx].uv[v + 3] = uv1[1];
                break;
            case 2:
                meshList[renderParamsIdx][meshIdx].uv[v] = uv1[3];
                meshList[renderParamsIdx][meshIdx].uv[v + 1] = uv1[2];
                meshList[renderParamsIdx][meshIdx].uv[v + 2] = uv1[1];
                meshList[renderParamsIdx][meshIdx].uv[v + 3] = uv1[0];
                break;
            case 3:
                meshList[renderParamsIdx][meshIdx].uv[v] = uv1[1];
                meshList[renderParamsIdx][meshIdx].uv[v + 1] = uv1[3];
                meshList[renderParamsIdx][meshIdx].uv[v + 2] = uv1[0];
                meshList[renderParamsIdx][meshIdx].uv[v + 3] = uv1[2];
                break;
        }
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }

	/// <summary>
	/// Camera-facing quad with the size and reference offset scaled per axis; untinted.
	/// </summary>
	public bool Insert3DSprite32(Vector3 universePosition, Vector3 scale, int spriteIndex) {

		/* Make sure it's in the camera's view! */
        Vector3 ucoord = universePosition;
		Vector3 scoord = universePosition - cachedCameraPos;
		ucoord = cachedCameraMatrix.MultiplyVector(scoord);
		if (ucoord.z < 0) {
			return false;
		}
		
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex

        // With scale (2,1), a 32 by 48 sprite becomes 64 by 48 units in camera space.
        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].colors32[v] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = whiteColor;
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }

    /// <summary>
    /// Scaled camera-facing quad with all four corners tinted by c32.
    /// </summary>
    public bool Insert3DSprite32(Vector3 universePosition, Vector3 scale, Color32 c32, int spriteIndex) {

		/* Make sure it's in the camera's view! */
        Vector3 ucoord = universePosition;
		Vector3 scoord = universePosition - cachedCameraPos;
		ucoord = cachedCameraMatrix.MultiplyVector(scoord);
		if (ucoord.z < 0) {
			return false;
		}
		
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;

		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
		
        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }
	/// <summary>
	/// Mirror image of the scaled, tinted overload: the quad spans (ref.x - width) to ref.x instead
	/// of -ref.x to (width - ref.x), and U is swapped. For example, reference x 10 and width 40 at
	/// scale 1 span x -30 to 10 instead of -10 to 30.
	/// </summary>
	public bool Insert3DSpriteFlipped32(Vector3 universePosition, Vector3 scale, Color32 c32, int spriteIndex) {

		/* Make sure it's in the camera's view! */
        Vector3 ucoord = universePosition;
		Vector3 scoord = universePosition - cachedCameraPos;
		ucoord = cachedCameraMatrix.MultiplyVector(scoord);
		if (ucoord.z < 0) {
			return false;
		}
		
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex

        boxCorners[0].x = (drawData[spriteIndex].sprInfo.referencePixel.x-drawData[spriteIndex].sprInfo.width) * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;

		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
		
        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 3].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }   
	/// <summary>
	/// Rotates universePosition into camera axes with no subtraction of the camera position and no
	/// behind-camera test. It returns the first vertex index, or -1, so the caller can pass it to
	/// Update3DSpriteRelCameraStreched32.
	/// </summary>
	public int Insert3DSpriteRelCamera32(Vector3 universePosition, Vector3 scale, Color32 c32, int spriteIndex) {

		// The input is treated as an offset already relative to the camera.
		Vector3 ucoord = cachedCameraMatrix.MultiplyVector(universePosition);
		
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return v;					// Don't bother if there's no room left for the vertex

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;

		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
		
        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return v;
    }
    /// <summary>
    /// Rewrites a run of quads starting at vertexIndex, one per consecutive pair of positions: the
    /// first point carries corners v and v+1, the second carries v+2 and v+3, stretching the sprite
    /// between them. Only positions are written; UVs and colours keep whatever the slots held.
    /// Capacity is not checked here, so vertexIndex + 2 × list length must stay within the slot,
    /// and the list needs an even length.
    /// </summary>
    public bool Update3DSpriteRelCameraStreched32(Vector3[] positionCameraSpaceList, Vector3 scale, Color32 c32, int spriteIndex,int vertexIndex, float zforw) {
		
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = vertexIndex;
        
        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
		
		float w = 1.0f/zforw;
		
		for (int j=0;j<positionCameraSpaceList.Length;j+=2) {
			// Both ends use the rotation part of the cached camera matrix only, as in
			// Insert3DSpriteRelCamera32.
			Vector3 ucoord = cachedCameraMatrix.MultiplyVector(positionCameraSpaceList[j]);
			Vector3 ucoord2 = cachedCameraMatrix.MultiplyVector(positionCameraSpaceList[j+1]);
			
			// When both ends of a segment are behind the camera, both are pushed forward by zforw;
			// a segment with one end in front is left as it is.
			if (ucoord.z < 0 && ucoord2.z < 0) {
				ucoord.z+=zforw;
				ucoord2.z+=zforw;
			}
			
			meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];
	        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];
	        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord2 + boxCorners[2];
	        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord2 + boxCorners[3];
	        
	        v = v + 4;
		}

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
        // The counter is set to the end of the run, so the whole run is drawn and later inserts
        // start after it. For example, vertexIndex 8 with six positions writes quads at 8, 12 and
        // 16 and leaves the counter at 20.
        meshList[renderParamsIdx][meshIdx].currFrameQuadIndex = v;
	
		return true;
    }
    /// <summary>
    /// Scaled, tinted camera-facing quad, optionally rotated by zRot degrees about the camera's
    /// view axis around the reference pixel.
    /// </summary>
    public bool Insert3DSprite32(Vector3 universePosition, Vector3 scale, Color32 c32, float zRot, int spriteIndex) {

		/* Make sure it's in the camera's view! */
        Vector3 ucoord = universePosition;
		Vector3 scoord = universePosition - cachedCameraPos;
		ucoord = cachedCameraMatrix.MultiplyVector(scoord);
		if (ucoord.z < 0) {
			return false;
		}
		
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
		// A zRot of exactly 0 skips the rotation and leaves rotationQuat as it was.
		if (zRot != 0)
		{
			rotationQuat = Quaternion.AngleAxis(zRot, forwardVector);
			boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];
		}
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
		
        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }

    /// <summary>
    /// Same as the overload above with one uniform scale for both axes.
    /// </summary>
    public bool Insert3DSprite32(Vector3 universePosition, float scale, Color32 c32, float zRot, int spriteIndex) {

		/* Make sure it's in the camera's view! */
        Vector3 ucoord = universePosition;
		Vector3 scoord = universePosition - cachedCameraPos;
		ucoord = cachedCameraMatrix.MultiplyVector(scoord);
		if (ucoord.z < 0) {
			return false;
		}
		
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale;
		if (zRot != 0)
		{
			rotationQuat = Quaternion.AngleAxis(zRot, forwardVector);
			boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];
		}
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
		
        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }
	
	/// <summary>
	/// For positions already relative to the camera: the point is not transformed and not tested.
	/// LookRotation turns the quad to face along the line from the camera to the point, so it faces
	/// the camera. The draw matrix for CameraType3DCameraSpace adds the camera position in
	/// DrawLists.
	/// </summary>
	public bool Insert3DSpriteCameraSpace32(Vector3 universePosition, int spriteIndex) {
		
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
		// LookRotation's z axis points along universePosition, so the quad's plane ends up at
		// right angles to the line of sight.
		rotationQuat = Quaternion.LookRotation(universePosition);
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].colors32[v] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = whiteColor;
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }

    /// <summary>
    /// Same as the overload above, plus a spin of zRot degrees within the quad's own plane, applied
    /// after the look rotation.
    /// </summary>
    public bool Insert3DSpriteCameraSpace32(Vector3 universePosition, float zRot, int spriteIndex) {
		
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex

		rotationQuat = Quaternion.LookRotation(universePosition);
		if (zRot != 0)
		{
			Quaternion rotationQuat2 = Quaternion.AngleAxis(zRot, forwardVector);
			// Multiplying on the right applies the spin in the quad's local frame before the look
			// rotation turns it toward the camera.
			rotationQuat *= rotationQuat2;
		}
		
        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
		
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].colors32[v] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = universePosition + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = whiteColor;
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }
	
	/// <summary>
	/// Camera-space quad at native size facing the camera, with all four corners tinted by c32.
	/// </summary>
	public bool Insert3DSpriteCameraSpace32(Vector3 universePosition, Color32 c32, int spriteIndex) {

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex
		
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
		
        

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
		

		rotationQuat = Quaternion.LookRotation(universePosition);
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = universePosition + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = universePosition + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = universePosition + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }
	
	/// <summary>
	/// Camera-space quad scaled per axis, facing the camera, untinted.
	/// </summary>
	public bool Insert3DSpriteCameraSpace32(Vector3 universePosition, Vector3 scale, int spriteIndex) {

		Vector3 ucoord = universePosition; // no camera-position transformation! Fixed in space! 
		
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
		
		rotationQuat = Quaternion.LookRotation(universePosition);
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].colors32[v] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].colors32[v + 1] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].colors32[v + 3] = whiteColor;

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];
        meshList[renderParamsIdx][meshIdx].colors32[v + 2] = whiteColor;
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }

    /// <summary>
    /// Scaled, tinted camera-space quad facing the camera.
    /// </summary>
    public bool Insert3DSpriteCameraSpace32(Vector3 universePosition, Vector3 scale, Color32 c32, int spriteIndex) {

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex
		
		boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
		
		rotationQuat = Quaternion.LookRotation(universePosition);
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];
		
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = universePosition + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = universePosition + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = universePosition + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	
		return true;
    }
    
    /// <summary>
    /// Scaled, tinted camera-space quad facing the camera, spun by zRot degrees in its own plane.
    /// </summary>
    public bool Insert3DSpriteCameraSpace32(Vector3 universePosition, Vector3 scale, Color32 c32, float zRot, int spriteIndex) {

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return false;					// Don't bother if there's no room left for the vertex
		
		rotationQuat = Quaternion.LookRotation(universePosition);
		if (zRot != 0)
		{
			rotationQuat *= Quaternion.AngleAxis(zRot, forwardVector);
		}
		
		boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
		
		
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];
		
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = universePosition + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = universePosition + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = universePosition + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
		
		return true;
    }

    /// <summary>
    /// For CameraType3DUniverseSpace the corners go through the live camera rotation
    /// (MultiplyVector, no translation), so they must already be relative to the camera position.
    /// Other camera types store them unchanged.
    /// </summary>
    public void Insert3DBox32(Vector3[] corners, Color32 c32)
    {
        int meshIdx = drawData[drawBoxDataIdx].meshIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex
        for (int i = 0; i < 4; ++i)
        {
            meshList[renderParamsIdx][meshIdx].colors32[v + i] = c32;
            // Reads the camera transform directly instead of the cached matrix, so it reflects the
            // camera at the moment of the call.
            if (cameraType == CameraType.CameraType3DUniverseSpace)
				meshList[renderParamsIdx][meshIdx].verts[v + i] = renderCamera.transform.worldToLocalMatrix.MultiplyVector(corners[i]);
			else 
				meshList[renderParamsIdx][meshIdx].verts[v + i] = corners[i];
        }

        /* Just a quad */
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }
    /// <summary>
    /// Per-corner colour version of the overload above, with the same camera handling.
    /// </summary>
    public void Insert3DBox32(Vector3[] corners, Color32[] colors)
    {
        int meshIdx = drawData[drawBoxDataIdx].meshIndex;
        int v = GetVertexIndex(meshIdx);
        if (v < 0) return;					// Don't bother if there's no room left for the vertex
        for (int i = 0; i < 4; ++i)
        {
            meshList[renderParamsIdx][meshIdx].colors32[v + i] = colors[i];
			if (cameraType == CameraType.CameraType3DUniverseSpace)
				meshList[renderParamsIdx][meshIdx].verts[v + i] = renderCamera.transform.worldToLocalMatrix.MultiplyVector(corners[i]);
			else 
				meshList[renderParamsIdx][meshIdx].verts[v + i] = corners[i];
        }

        /* Just a quad */
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false;
    }

    /// <summary>
    /// Rectangle with y up: [2] at the given corner, [0] height lower in y, [1] and [3] width to
    /// the right. For CameraType3DCameraSpace, all four points, including the corner itself, are
    /// rotated about the origin by the look rotation toward upperLeftCorner.
    /// </summary>
    public void Insert3DBox32(Vector3 upperLeftCorner, float width, float height, Color32 color)
    {
        boxCorners[2] = upperLeftCorner;
        boxCorners[0] = boxCorners[2]; boxCorners[0].y -= height;
        boxCorners[1] = boxCorners[0]; boxCorners[1].x += width;
        boxCorners[3] = boxCorners[2]; boxCorners[3].x += width;
	    if (cameraType == CameraType.CameraType3DCameraSpace) {
	    	rotationQuat = Quaternion.LookRotation(upperLeftCorner);
			boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];
		}
        // The corners then go through the universe-space rotation in the overload above if that
        // camera type is active.
        Insert3DBox32(boxCorners, color);
    }

    /// <summary>
    /// Per-corner colour version of the overload above; colors[i] goes to boxCorners[i].
    /// </summary>
    public void Insert3DBox32(Vector3 upperLeftCorner, float width, float height, Color32[] colors)
    {
        boxCorners[2] = upperLeftCorner;
        boxCorners[0] = boxCorners[2]; boxCorners[0].y -= height;
        boxCorners[1] = boxCorners[0]; boxCorners[1].x += width;
        boxCorners[3] = boxCorners[2]; boxCorners[3].x += width;
	    if (cameraType == CameraType.CameraType3DCameraSpace) {
	    	rotationQuat = Quaternion.LookRotation(upperLeftCorner);
			boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];
		}
        Insert3DBox32(boxCorners, colors);
    }

    /// <summary>
    /// Rewrites quad quadId (vertices quadId × 4 to quadId × 4 + 3) of the selected group in place,
    /// without reserving it or moving the counter. It uses the live camera transform instead of the
    /// cache, does no behind-camera test, and changes positions only.
    /// </summary>
    public void Update3DSprite32(int quadId, Vector3 universePosition, int spriteIndex) {
		Vector3 ucoord = universePosition;
		Vector3 scoord = universePosition - renderCamera.transform.position;
		ucoord = renderCamera.transform.worldToLocalMatrix.MultiplyVector(scoord);
		// quadId counts quads, so quadId 3 starts at vertex 12.
		int v = quadId * 4;

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width;

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        // MESH
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];
        // Same corner order as the inserts: [1] at v+1, [2] opposite at v+3, [3] at v+2.
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    
    /// <summary>
    /// In-place rewrite like the overload above, also resetting UVs and turning the corners by zRot
    /// degrees about the view axis when zRot is not 0.
    /// </summary>
    public void Update3DSprite32(int quadId, Vector3 universePosition, float zRot, int spriteIndex) {
		Vector3 ucoord = universePosition;
		Vector3 scoord = universePosition - renderCamera.transform.position;
		ucoord = renderCamera.transform.worldToLocalMatrix.MultiplyVector(scoord);
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
		int v = quadId * 4;

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
		if (zRot != 0)
		{
			rotationQuat = Quaternion.AngleAxis(zRot, forwardVector);
			boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];
		}
        

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    
    /// <summary>
    /// In-place rewrite of positions and all four corner colours.
    /// </summary>
    public void Update3DSprite32(int quadId, Vector3 universePosition, Color32 c32, int spriteIndex) {
		Vector3 ucoord = universePosition;
		Vector3 scoord = universePosition - renderCamera.transform.position;
		ucoord = renderCamera.transform.worldToLocalMatrix.MultiplyVector(scoord);
		int v = quadId * 4;

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width;

        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
        
        // MESH
        for(int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
		
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    
    /// <summary>
    /// Replaces the quad's corners with the given ones and sets all four colours; no camera
    /// transform is applied.
    /// </summary>
    public void Update3DSprite32(int quadId, Vector3[] box, Color32 c32, int spriteIndex) {
		int v = quadId * 4;
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
			meshList[renderParamsIdx][meshIdx].verts[v+i] = box[i];
		}
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    
    /// <summary>
    /// Recolours an existing quad and leaves positions and UVs as they are.
    /// </summary>
    public void Update3DSprite32(int quadId, Color32 c32, int spriteIndex) {
        int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
		int v = quadId * 4;
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    
	/// <summary>
	/// In-place rewrite with per-axis scale, resetting UVs; colours keep their previous values.
	/// </summary>
	public void Update3DSprite32(int quadId, Vector3 universePosition, Vector3 scale, int spriteIndex) {
		Vector3 ucoord = universePosition;
		Vector3 scoord = universePosition - renderCamera.transform.position;
		ucoord = renderCamera.transform.worldToLocalMatrix.MultiplyVector(scoord);
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
		int v = quadId * 4;

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
		
        

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    
    /// <summary>
    /// In-place rewrite with per-axis scale, UVs and colours.
    /// </summary>
    public void Update3DSprite32(int quadId, Vector3 universePosition, Vector3 scale, Color32 c32, int spriteIndex) {
		
		Vector3 ucoord = universePosition;
		Vector3 scoord = universePosition - renderCamera.transform.position;
		ucoord = renderCamera.transform.worldToLocalMatrix.MultiplyVector(scoord);
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
		int v = quadId * 4;

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
        
		
        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    
    /// <summary>
    /// In-place rewrite with per-axis scale, colour and an optional zRot spin about the view axis.
    /// </summary>
    public void Update3DSprite32(int quadId, Vector3 universePosition, Vector3 scale, Color32 c32, float zRot, int spriteIndex) {
		Vector3 ucoord = universePosition;
		Vector3 scoord = universePosition - renderCamera.transform.position;
		ucoord = renderCamera.transform.worldToLocalMatrix.MultiplyVector(scoord);
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
		int v = quadId * 4;

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
		if (zRot != 0)
		{
			rotationQuat = Quaternion.AngleAxis(zRot, forwardVector);
			boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];
		}
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
		
        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }

    /// <summary>
    /// Camera-space rewrite of positions only: the point is used as given, and the quad is turned
    /// to face the camera with LookRotation.
    /// </summary>
    public void Update3DSpriteCameraSpace32(int quadId, Vector3 universePosition, int spriteIndex) {
		Vector3 ucoord = universePosition;
		int v = quadId * 4;

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
		rotationQuat = Quaternion.LookRotation(universePosition);
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];

		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
		
        // MESH
        meshList[renderParamsIdx][meshIdx].verts[v] = ucoord + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = ucoord + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = ucoord + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = ucoord + boxCorners[3];

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    
    /// <summary>
    /// Camera-space rewrite with UVs reset and a zRot spin in the quad's own plane after the look
    /// rotation.
    /// </summary>
    public void Update3DSpriteCameraSpace32(int quadId, Vector3 universePosition, float zRot, int spriteIndex) {
		
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
		int v = quadId * 4;
		rotationQuat = Quaternion.LookRotation(universePosition);
		if (zRot != 0)
		{
			rotationQuat *= Quaternion.AngleAxis(zRot, forwardVector);
		}
		boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
		
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = universePosition + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = universePosition + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = universePosition + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    
    /// <summary>
    /// Camera-space rewrite of positions and colours, turned to face the camera; UVs are left as
    /// they were.
    /// </summary>
    public void Update3DSpriteCameraSpace32(int quadId, Vector3 universePosition, Color32 c32, int spriteIndex) {

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width;
        
		int v = quadId * 4;
		rotationQuat = Quaternion.LookRotation(universePosition);
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];

		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
		
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}
		
        // MESH
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition + boxCorners[0];
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = universePosition + boxCorners[1];
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = universePosition + boxCorners[2];
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = universePosition + boxCorners[3];

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
    
    /// <summary>
    /// Recolours an existing camera-space quad; the same slot arithmetic as Update3DSprite32
    /// applies.
    /// </summary>
    public void Update3DSpriteCameraSpace32(int quadId, Color32 c32, int spriteIndex) {
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
		int v = quadId * 4;

        // MESH
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}

        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
    }
	/// <summary>
	/// Camera-space rewrite with per-axis scale and reset UVs, turned to face the camera.
	/// </summary>
	public void Update3DSpriteCameraSpace32(int quadId, Vector3 universePosition, Vector3 scale, int spriteIndex) {
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
		int v = quadId * 4;

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;

		rotationQuat = Quaternion.LookRotation(universePosition);
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = universePosition + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = universePosition + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = universePosition + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	}
    
    /// <summary>
    /// Camera-space rewrite with per-axis scale, UVs and colours.
    /// </summary>
    public void Update3DSpriteCameraSpace32(int quadId, Vector3 universePosition, Vector3 scale, Color32 c32, int spriteIndex) {
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
		int v = quadId * 4;

        boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
		
		rotationQuat = Quaternion.LookRotation(universePosition);
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];
		
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = universePosition + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = universePosition + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = universePosition + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	}
    
    /// <summary>
    /// Camera-space rewrite with per-axis scale, colour and a zRot spin composed after the look
    /// rotation.
    /// </summary>
    public void Update3DSpriteCameraSpace32(int quadId, Vector3 universePosition, Vector3 scale, Color32 c32, float zRot, int spriteIndex) {
		
		int meshIdx = drawData[spriteIndex].meshIndex + drawData[spriteIndex].sprInfo.textureIndex;
		int v = quadId * 4;
		rotationQuat = Quaternion.LookRotation(universePosition);
		if (zRot != 0)
		{
			rotationQuat *= Quaternion.AngleAxis(zRot, forwardVector);
		}
		boxCorners[0].x = -drawData[spriteIndex].sprInfo.referencePixel.x * scale.x; boxCorners[0].y = drawData[spriteIndex].sprInfo.referencePixel.y * scale.y; boxCorners[0].z = 0;
        boxCorners[1] = boxCorners[0]; boxCorners[1].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[2] = boxCorners[0]; boxCorners[2].x += drawData[spriteIndex].sprInfo.width * scale.x; boxCorners[2].y -= drawData[spriteIndex].sprInfo.height * scale.y;
        boxCorners[3] = boxCorners[0]; boxCorners[3].x += drawData[spriteIndex].sprInfo.width * scale.x;
		
		
		boxCorners[0] = rotationQuat * boxCorners[0]; boxCorners[1] = rotationQuat * boxCorners[1]; boxCorners[2] = rotationQuat * boxCorners[2]; boxCorners[3] = rotationQuat * boxCorners[3];
		
		for (int i = 0; i < 4; ++i) {
			meshList[renderParamsIdx][meshIdx].colors32[v+i] = c32;
		}

        // MESH
        meshList[renderParamsIdx][meshIdx].uv[v] = (Vector2)drawData[spriteIndex].sprInfo.startUV;
        meshList[renderParamsIdx][meshIdx].verts[v] = universePosition + boxCorners[0];

        meshList[renderParamsIdx][meshIdx].uv[v + 1].x = drawData[spriteIndex].sprInfo.startUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 1].y = drawData[spriteIndex].sprInfo.endUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 1] = universePosition + boxCorners[1];

        meshList[renderParamsIdx][meshIdx].uv[v + 3] = (Vector2)drawData[spriteIndex].sprInfo.endUV;
        meshList[renderParamsIdx][meshIdx].verts[v + 3] = universePosition + boxCorners[2];

        meshList[renderParamsIdx][meshIdx].uv[v + 2].x = drawData[spriteIndex].sprInfo.endUV.x;
        meshList[renderParamsIdx][meshIdx].uv[v + 2].y = drawData[spriteIndex].sprInfo.startUV.y;
        meshList[renderParamsIdx][meshIdx].verts[v + 2] = universePosition + boxCorners[3];
        
        meshList[renderParamsIdx][meshIdx].vertexDataSet = false; // It's no longer the good vertexin the vertex list!
	}
    
	/// <summary>
	/// Stores the colour, per-step alpha change and target group index in the public fade fields.
	/// </summary>
	public void SetFadeOverlay(Color fadeColor, float alphaIncrement, int renderParamsIndex) {
		fadeOverlayColor = fadeColor;
		fadeOverlayAlphaIncrement = alphaIncrement;
        fadeOverlayIndex = renderParamsIndex;
	}

#endregion
}
