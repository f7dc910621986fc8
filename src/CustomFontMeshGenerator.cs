/*
 * Draws the text in str as one mesh of textured quads, one per character, laid out left to right
 * from the glyph metrics of a dynamic font made from an OS font, in edit mode as well as in play
 * mode. Awake makes the font and the mesh, hooks the global font-rebuild event and builds the mesh
 * once. Update asks for the glyphs every frame so they stay in the font atlas. When that atlas is
 * rebuilt the glyph UVs move, so the handler schedules RebuildMesh after a short real-time delay.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class CustomFontMeshGenerator : MonoBehaviour
{
    Font font;
    Mesh mesh;
    /// <summary>
    /// Every character, including commas, spaces and '\n', gets its own quad; a newline does not
    /// start a new row, since RebuildMesh only moves the pen along x.
    /// </summary>
    string str = "Key,Type,Desc,English,Chinese2 same forts can be merged into a new one,Text,,2 same forts can be merged into a new one,拖拽同等级装甲用来合成新的装甲ATK,Text,,ATK,攻击力All fort atk increased by 10,Text,,All fort atk increased by 10%,所有机甲攻击力提高10%All fort atk increased by 110,Text,,All fort atk increased by 110%,所有机甲攻击力提高110%All fort atk increased by 160,Text,,All fort atk increased by 160%,所有机甲攻击力提高160%All fort atk increased by 20,Text,,All fort atk increased by 20%,所有机甲攻击力提高20%All fort atk increased by 225,Text,,All fort atk increased by 225%,所有机甲攻击力提高225%All fort atk increased by 40,Text,,All fort atk increased by 40%,所有机甲攻击力提高40%All fort atk increased by 5,Text,,All fort atk increased by 5%,所有机甲攻击力提高5%All fort atk increased by 500,Text,,All fort atk increased by 500%,所有机甲攻击力提高500%All fort atk increased by 70,Text,,All fort atk increased by 70%,所有机甲攻击力提高70%All fort price reduction 15,Text,,All fort price reduction 15%,所有机甲降价15%All fort price reduction 25,Text,,All fort price reduction 25%,所有机甲降价25%All fort price reduction 35,Text,,All fort price reduction 35%,所有机甲降价35%All fort price reduction 5,Text,,All fort price reduction 5%,所有机甲降价5%All fort price reduction 50,Text,,All fort price reduction 50%,所有机甲降价50%All fort price reduction 55,Text,,All fort price reduction 55%,所有机甲降价55%All fort price reduction 60,Text,,All fort price reduction 60%,所有机甲降价60%All fort price reduction 60[Touch],Text,,All fort price reduction 60%,\"挑战失败是否继续挑战\"\nAll fort price reduction 65,Text,,All fort price reduction 65%,所有机甲降价65%\nAll fort price reduction 65[Touch],Text,,All fort price reduction 65%,是否消耗次数继续挑战\nAll fort price reduction 70,Text,,All fort price reduction 70%,所有机甲降价70%\nAlready owned,Text,,Already owned,已拥有\nAuto Merge In 180s,Text,,<size=130>Auto Merge In 180s!</size>,<size=150>180s内机甲自动合并!</size>\nCANCLE,Text,,Rank downgrade,降低段位\nCHECK IN,Text,,CHECK IN,登录签到\nCOLLECT,Text,,COLLECT,取出\nChallenge Complete,Text,,Challenge Complete,挑战成功\nChallenge Fail  Try again,Text,,Challenge Fail. Try again?,\"挑战失败\n是否继续挑战\"\nCheck In,Text,,Check In,签到\nClick to Purchase,Text,,Click to Purchase,点击购买机甲\nContinue to challenge,Text,,Continue to challenge?,是否消耗次数继续挑战\nCurrent Atk,Text,,Current Atk,当前战力\nDAY1,Text,,DAY1,第一天\nDAY2,Text,,DAY2,第二天\nDAY3,Text,,DAY3,第三天\nDAY4,Text,,DAY4,第四天\nDAY5,Text,,DAY5,第五天\nDAY6,Text,,DAY6,第六天\nDAY7,Text,,DAY7,第七天\nDISCOUNT lv 1,Text,,DISCOUNT（lv.1）,打折卡（lv.1）\nDISCOUNT lv 2,Text,,DISCOUNT（lv.2）,打折卡（lv.2）\nDISCOUNT lv 3,Text,,DISCOUNT（lv.3）,打折卡（lv.3）\nDISCOUNT lv 4,Text,,DISCOUNT（lv.4）,打折卡（lv.4）\nDISCOUNT lv 5,Text,,DISCOUNT（lv.5）,打折卡（lv.5）\nDISCOUNT lv 6,Text,,DISCOUNT（lv.6）,打折卡（lv.6）\nDISCOUNT lv 7,Text,,DISCOUNT（lv.7）,打折卡（lv.7）\nDISCOUNT lv 8,Text,,DISCOUNT（lv.8）,打折卡（lv.8）\nDISCOUNT lv 8[Touch],Text,,DISCOUNT（lv.8）,挑战成功\nDISCOUNT lv 9,Text,,DISCOUNT（lv.9）,打折卡（lv.9）\nDURATION,Text,,DURATION,持续时间\nDestroy the cannon,Text,,Destroy the fort?,确定删除装甲吗？\nDouble,Text,,Double,双倍\nEARNINGS,Text,,EARNINGS,金币获得量\nEariningsX5,Text,,EariningsX5,五倍收益\nEarnings In Four Hours,Text,,Earnings In Four Hours,四小时收益\nEarnings In One Day,Text,,Earnings In One Day,一天收益\nEnough attack  continue to lower the level,Text,,Enough Atk.Continue to lower the level?,战力爆表，是否降低段位？\nFORT,Text,,FORT,机甲\nFREE,Text,,FREE!,免费！\nFortx4,Text,,Fortx4,机甲x4\nFree times,Text,,Free times,免费次数\nGET 2,Text,,GET×2,领取×2\nGET 3,Text,,GET×3,领取×3\nIn 60 Seconds,Text,,EarningsX5 In 60s,60秒内奖励翻五倍\nInsufficient attack power  whether to continue to upgrade,Text,,Insufficient ATK!Whether to continue to upgrade?,战力不足，是否继续升级？\nLUCKY,Text,,LUCKY,幸运转盘\nMove the new fort to the shooting area,Text,,Move the new fort to the shooting area,将装甲放置到射击架上\nNEXT LEAGUE,Text,,NEXT LEAGUE,段位提升\nNO,Text,,NO,取消\nNo More Parking Space,Text,,No More Parking Space,没有多余的空位\nOFFLINE EARNINGS,Text,,OFFLINE EARNINGS,离线奖励\nOTHER,Text,,OTHER,特权\nPIGGY BANK,Text,,PIGGY BANK,存钱罐\nPassed,Text,,Passed,已通关\nRATE,Text,,RATE,射速\nReceived today,Text,,Received today,      今日已领取      \nRecommend Atk,Text,,Recommend Atk,推荐战力\nSECRET EXPLORATION,Text,,SECRET EXPLORATION,密境探索\nSTART,Text,,START,开始玩\nSTRENGTHEN lv 1,Text,,STRENGTHEN（lv.1）,强化卡（lv.1）\nSTRENGTHEN lv 2,Text,,STRENGTHEN（lv.2）,强化卡（lv.2）\nSTRENGTHEN lv 3,Text,,STRENGTHEN（lv.3）,强化卡（lv.3）\nSTRENGTHEN lv 4,Text,,STRENGTHEN（lv.4）,强化卡（lv.4）\nSTRENGTHEN lv 5,Text,,STRENGTHEN（lv.5）,强化卡（lv.5）\nSTRENGTHEN lv 6,Text,,STRENGTHEN（lv.6）,强化卡（lv.6）\nSTRENGTHEN lv 7,Text,,STRENGTHEN（lv.7）,强化卡（lv.7）\nSTRENGTHEN lv 8,Text,,STRENGTHEN（lv.8）,强化卡（lv.8）\nSTRENGTHEN lv 9,Text,,STRENGTHEN（lv.9）,强化卡（lv.9）\nSURE,Text,,Rank upgrade,段位提升\nSee you tomorrow,Text,,See you tomorrow,      欢迎明天再来!     \nShop,Text,,Shop,商店\nSpeed,Text,,Speed,速度\nSpeed 2 In 150 Seconds,Text,,Speedx2 In 150 Seconds!,所有炮台速度翻倍！\nSpeed Up,Text,,Speed Up x2,射击速度x2\nStarx20,Text,,Star x20,星星x20\nSurprise gift,Text,,Surprise gift,星星的馈赠\nTAP TO CLOSE,Text,,TAP TO CLOSE,退出\nUFO BONUS,Text,,UFO BONUS!,不明飞行物的奖励！\nUNLOCKED,Text,,UNLOCKED!,解锁新装甲！\nYES,Text,,YES,确定\nYou Earned,Text,,You Earned,你获得了\nauto merge,Text,,Auto Merge,\"自动\n合成\"\nfont2,Font,,All fort atk increased by 160%,All fort atk increased by 160%\nshop,Text,,shop,商店\nspeed 2,Text,,speedx2,速度x2\nspeedx2,Text,,Speedx2,速度x2\nun,Text,,￥,￥\n";
    

    void OnFontTextureRebuilt(Font changedFont)
    {
        // Font.textureRebuilt is static and fires for every font, so rebuilds of any other font
        // are ignored.
        if (changedFont != font)
        {
            return;
        }

        StartCoroutine(DRebuild());
    }

    IEnumerator DRebuild()
    {
        // A real-time wait still ends while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.02f);

        RebuildMesh();
    }

    void RebuildMesh()
    {
        Debug.Log("RebuildMesh");

        // Each character takes four vertices, four UVs and six triangle indices, so a
        // 100-character string needs 400 vertices and 600 indices.
        Vector3[] verts = new Vector3[str.Length * 4];
        int[] tris = new int[str.Length * 6];
        Vector2[] uvs = new Vector2[str.Length * 4];

        Vector3 pos = Vector3.zero;
        for (int i = 0; i < str.Length; ++i)
        {
            CharacterInfo info;

            font.GetCharacterInfo(str[i], out info);

            // Corners go top-left, top-right, bottom-right, bottom-left, offset from the pen
            // position pos by the glyph's bounds; the UVs below follow the same order, so each
            // corner samples its matching atlas corner.
            verts[4 * i] = pos + new Vector3(info.minX, info.maxY);
            verts[4 * i + 1] = pos + new Vector3(info.maxX, info.maxY);
            verts[4 * i + 2] = pos + new Vector3(info.maxX, info.minY);
            verts[4 * i + 3] = pos + new Vector3(info.minX, info.minY);

            uvs[4 * i] = info.uvTopLeft;
            uvs[4 * i + 1] = info.uvTopRight;
            uvs[4 * i + 2] = info.uvBottomRight;
            uvs[4 * i + 3] = info.uvBottomLeft;

            // Each quad is two triangles, corners 0-1-2 and 0-2-3, wound clockwise as seen from
            // the front; for i = 2 the indices are 8, 9, 10 and 8, 10, 11.
            tris[6 * i] = 4 * i;
            tris[6 * i + 1] = 4 * i + 1;
            tris[6 * i + 2] = 4 * i + 2;
            tris[6 * i + 3] = 4 * i ;
            tris[6 * i + 4] = 4 * i + 2;
            tris[6 * i + 5] = 4 * i + 3;

            // The pen moves right by the glyph's advance, so character spacing comes from the font
            // rather than from the quad width.
            pos = pos + new Vector3(info.advance, 0);
        }

        // Vertices are set before triangles because Unity checks triangle indices against the
        // vertex count already on the mesh.
        mesh.vertices = verts;
        mesh.triangles = tris;
        mesh.uv = uvs;
    }

    void Awake()
    {
        font = Font.CreateDynamicFontFromOSFont("font2",16);

        // Subscribing before the first character request means a rebuild caused by that request is
        // also caught.
        Font.textureRebuilt += OnFontTextureRebuilt;

        // The glyphs must be in the atlas before RebuildMesh reads them with GetCharacterInfo.
        font.RequestCharactersInTexture(str);

        mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh;
        // The font's own material samples its atlas texture, which is the texture the UVs point
        // into.
        GetComponent<MeshRenderer>().material = font.material;

        RebuildMesh();
    }

    void Update()
    {
        // Requesting the same characters each frame keeps them in the dynamic atlas; if a request
        // makes the atlas rebuild, the handler above rebuilds the mesh.
        font.RequestCharactersInTexture(str);
    }

  

    private void OnDestroy()
    {
        // The event is static, so if the handler stayed subscribed it would keep this destroyed
        // component referenced.
        Font.textureRebuilt -= OnFontTextureRebuilt;
        // The mesh and the font are made in Awake; ExecuteInEditMode needs DestroyImmediate.
        DestroyImmediate(mesh);
        DestroyImmediate(font);
    }
}
