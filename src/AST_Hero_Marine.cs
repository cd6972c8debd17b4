using UnityEngine;

/// <summary>
/// Marine variant that adds nothing to AST_Marine's behaviour.
/// </summary>
public class AST_Hero_Marine : AST_Marine {}
