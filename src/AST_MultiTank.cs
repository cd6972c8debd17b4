/*
 * Tank soldier with ASoldier's behaviour unchanged.
 */
using UnityEngine;

public class AST_MultiTank : ASoldier {}
