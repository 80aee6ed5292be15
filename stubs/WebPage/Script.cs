// Stand-in for the browser's script engine, as far as the game's page scripts go: reads and runs the JavaScript src/ hands to Application.ExternalEval.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Portal
{
	/// <summary>A function of the page itself.</summary>
	public delegate object Native(object[] args);

	/// <summary>A function the script defines: its parameters and body, run in the scope it was defined in.</summary>
	class Function
	{
		public string Src;
		public int Start, End;
		public string[] Params;
		public Scope Scope;
	}

	class Scope
	{
		public readonly Dictionary<string, object> Vars = new Dictionary<string, object>();
		public Scope Parent;

		public Scope Find(string name)
		{
			for (var s = this; s != null; s = s.Parent) if (s.Vars.ContainsKey(name)) return s;
			return null;
		}
	}

	public class ScriptError : Exception
	{
		public ScriptError(string message) : base(message) { }
	}

	/// <summary>
	/// Statements: function, var, if/else, for-in, return, blocks, expressions. Values: undefined (null), string, number
	/// (double), bool, array (List), object (Dictionary), function. Objects passed to the page stay values; text is parsed, never matched.
	/// </summary>
	class Script
	{
		class Return : Exception { public object Value; }

		readonly string s;
		readonly int end;
		int p;
		Dictionary<string, object> refIn;
		string refKey, callee;

		Script(string src, int start, int stop) { s = src; p = start; end = stop; }

		public static void Run(string src, Scope scope) => new Script(src, 0, src.Length).Block(scope);

		/// <summary>The value of a JavaScript (or JSON) expression.</summary>
		public static object Value(string src) => new Script(src, 0, src.Length).Expr(new Scope());

		public static object Call(object f, params object[] args)
		{
			if (f is Native n) return n(args);
			if (!(f is Function fn)) throw new ScriptError("not a function");
			var scope = new Scope { Parent = fn.Scope };
			for (int i = 0; i < fn.Params.Length; i++) scope.Vars[fn.Params[i]] = i < args.Length ? args[i] : null;
			try { new Script(fn.Src, fn.Start, fn.End).Block(scope); }
			catch (Return r) { return r.Value; }
			return null;
		}

		void Block(Scope sc)
		{
			while (true)
			{
				Ws();
				if (p >= end || s[p] == '}') return;
				Statement(sc);
			}
		}

		void Statement(Scope sc)
		{
			if (Eat(";")) return;
			if (Eat("{")) { Block(sc); Expect("}"); return; }
			// A function declaration is bound only when execution reaches it, unlike JavaScript,
			// which hoists it to the top of its scope.
			if (Eat("function")) { string n = Name(); sc.Vars[n] = Func(sc); return; }
			if (Eat("var"))
			{
				// `var x;` without an initializer resets x to undefined here, whereas JavaScript
				// keeps an earlier value.
				do { string n = Name(); sc.Vars[n] = Eat("=") ? Expr(sc) : null; } while (Eat(","));
				return;
			}
			if (Eat("if"))
			{
				Expect("(");
				bool c = Truthy(Expr(sc));
				Expect(")");
				Branch(sc, c);
				if (Eat("else")) Branch(sc, !c);
				return;
			}
			// Only the for-in form is read. A JavaScript for (init; test; step) or for-of loop
			// stops with a ScriptError at Expect("in").
			if (Eat("for"))
			{
				Expect("(");
				Eat("var");
				string n = Name();
				Expect("in");
				object o = Expr(sc);
				Expect(")");
				var keys = o is List<object> l ? Enumerable.Range(0, l.Count).Select(i => (object)(double)i).ToList()
					: o is Dictionary<string, object> d ? d.Keys.Cast<object>().ToList() : new List<object>();
				int body = p;
				foreach (object k in keys) { p = body; sc.Vars[n] = k is double ? ToStr(k) : k; Branch(sc, true); }
				p = body;
				Skip();
				return;
			}
			if (Eat("return"))
			{
				Ws();
				throw new Return { Value = p < end && s[p] != ';' && s[p] != '}' ? Expr(sc) : null };
			}
			Expr(sc);
		}

		void Branch(Scope sc, bool take)
		{
			if (take) Statement(sc);
			else Skip();
		}

		/// <summary>Passes over one statement (a block, or up to its ';') without running it.</summary>
		void Skip()
		{
			Ws();
			for (int depth = 0; p < end; p++)
			{
				char c = s[p];
				if (c == '\'' || c == '"') { Str(); p--; }
				else if (c == '{' || c == '(' || c == '[') depth++;
				else if (c == '}' || c == ')' || c == ']')
				{
					if (--depth < 0) return;
					if (depth == 0 && c == '}') { p++; return; }
				}
				else if (c == ';' && depth == 0) { p++; return; }
			}
		}

		Function Func(Scope sc)
		{
			Expect("(");
			var ps = new List<string>();
			if (!Eat(")")) { do ps.Add(Name()); while (Eat(",")); Expect(")"); }
			Ws();
			var f = new Function { Src = s, Params = ps.ToArray(), Scope = sc, Start = p + 1 };
			Skip();
			f.End = p - 1;
			return f;
		}

		object Expr(Scope sc) => Assign(sc);

		/// <summary>An assignment sets the variable or member read last on its left.</summary>
		object Assign(Scope sc)
		{
			object v = Or(sc);
			if (!At("=") || At("==")) return v;
			var (into, key) = (refIn, refKey);
			p++;
			return into[key] = Assign(sc);
		}

		object Or(Scope sc)
		{
			object v = And(sc);
			// Both operands are evaluated before one is chosen, so unlike JavaScript the right
			// side runs, calls included, even when the left decides.
			while (Eat("||")) { object r = And(sc); v = Truthy(v) ? v : r; }
			return v;
		}

		object And(Scope sc)
		{
			object v = Eq(sc);
			// The right operand is evaluated even when the left is falsy, unlike JavaScript's
			// short circuit.
			while (Eat("&&")) { object r = Eq(sc); v = Truthy(v) ? r : v; }
			return v;
		}

		object Eq(Scope sc)
		{
			object v = Rel(sc);
			while (At("==") || At("!="))
			{
				bool not = s[p] == '!';
				p += 2;
				if (p < end && s[p] == '=') p++;
				object r = Rel(sc);
				// == and === are treated alike, with loose number conversion, so 1 === '1' is true
				// here, unlike JavaScript.
				bool same = v == null || r == null ? v == r : v is double || r is double ? ToNum(v) == ToNum(r) : Equals(v, r);
				v = same != not;
			}
			return v;
		}

		object Rel(Scope sc)
		{
			object v = Add(sc);
			// Both sides are converted to numbers, so 'a' < 'b' is false here, while JavaScript
			// compares strings by code units.
			while (At("<") || At(">"))
			{
				char op = s[p++];
				bool orEqual = Eat("=");
				double a = ToNum(v), b = ToNum(Add(sc));
				v = op == '<' ? (orEqual ? a <= b : a < b) : (orEqual ? a >= b : a > b);
			}
			return v;
		}

		object Add(Scope sc)
		{
			object v = Unary(sc);
			while (At("+") || At("-"))
			{
				char op = s[p++];
				object r = Unary(sc);
				v = op == '+' && (v is string || r is string) ? ToStr(v) + ToStr(r) : op == '+' ? ToNum(v) + ToNum(r) : (object)(ToNum(v) - ToNum(r));
			}
			return v;
		}

		object Unary(Scope sc)
		{
			if (Eat("!")) return !Truthy(Unary(sc));
			if (Eat("-")) return -ToNum(Unary(sc));
			if (Eat("typeof")) return TypeOf(Unary(sc));
			return Postfix(sc);
		}

		object Postfix(Scope sc)
		{
			object v = Primary(sc);
			while (true)
			{
				if (Eat(".")) v = Member(v, Name());
				else if (Eat("[")) { object k = Expr(sc); Expect("]"); v = Member(v, ToStr(k)); }
				else if (Eat("("))
				{
					string name = callee;
					var args = new List<object>();
					if (!Eat(")")) { do args.Add(Expr(sc)); while (Eat(",")); Expect(")"); }
					if (!(v is Native || v is Function)) throw new ScriptError(name + " is not a function");
					v = Call(v, args.ToArray());
				}
				else return v;
			}
		}

		/// <summary>A member of an object or array; the arrays' and objects' own methods the scripts use.</summary>
		object Member(object v, string k)
		{
			callee += "." + k;
			switch (v)
			{
				case Dictionary<string, object> o:
					(refIn, refKey) = (o, k);
					if (k == "hasOwnProperty" && !o.ContainsKey(k)) return (Native)(a => o.ContainsKey(ToStr(a[0])));
					return o.TryGetValue(k, out object m) ? m : null;
				case List<object> l:
					if (k == "length") return (double)l.Count;
					if (k == "push") return (Native)(a => { l.AddRange(a); return (double)l.Count; });
					if (k == "join") return (Native)(a => string.Join(a.Length > 0 ? ToStr(a[0]) : ",", l.Select(ToStr)));
					return int.TryParse(k, out int i) && i >= 0 && i < l.Count ? l[i] : null;
				case string str:
					return k == "length" ? (double)str.Length : null;
			}
			if (v == null) throw new ScriptError("cannot read '" + k + "' of undefined");
			return null;
		}

		object Primary(Scope sc)
		{
			Ws();
			if (p >= end) throw new ScriptError("unexpected end of script");
			char c = s[p];
			if (Eat("(")) { object v = Expr(sc); Expect(")"); return v; }
			if (c == '\'' || c == '"') return Str();
			if (char.IsDigit(c))
			{
				int b = p;
				while (p < end && (char.IsDigit(s[p]) || s[p] == '.')) p++;
				return double.Parse(s.Substring(b, p - b), CultureInfo.InvariantCulture);
			}
			if (Eat("["))
			{
				var l = new List<object>();
				if (!Eat("]")) { do l.Add(Expr(sc)); while (Eat(",")); Expect("]"); }
				return l;
			}
			if (Eat("{"))
			{
				var o = new Dictionary<string, object>();
				if (!Eat("}"))
				{
					do
					{
						Ws();
						string k = s[p] == '\'' || s[p] == '"' ? Str() : Name();
						Expect(":");
						o[k] = Expr(sc);
					} while (Eat(","));
					Expect("}");
				}
				return o;
			}
			if (Eat("function")) { Ws(); if (p < end && IsIdent(s[p])) Name(); return Func(sc); }
			string n = Name();
			switch (n)
			{
				case "true": return true;
				case "false": return false;
				case "null":
				case "undefined": return null;
			}
			Scope found = sc.Find(n), root = sc;
			while (root.Parent != null) root = root.Parent;
			(refIn, refKey, callee) = ((found ?? root).Vars, n, n);
			// An undeclared name reads as undefined here instead of raising JavaScript's
			// ReferenceError. Assigning to one creates it in the outermost scope.
			return found?.Vars[n];
		}

		string Str()
		{
			char q = s[p++];
			var sb = new StringBuilder();
			while (p < end && s[p] != q)
			{
				char c = s[p++];
				if (c != '\\') { sb.Append(c); continue; }
				c = s[p++];
				if (c == 'u') { sb.Append((char)Convert.ToInt32(s.Substring(p, 4), 16)); p += 4; }
				else sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c);
			}
			p++;
			return sb.ToString();
		}

		void Ws() { while (p < end && char.IsWhiteSpace(s[p])) p++; }

		static bool IsIdent(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '$';

		bool At(string t)
		{
			Ws();
			return p + t.Length <= end && string.CompareOrdinal(s, p, t, 0, t.Length) == 0 && (!IsIdent(t[0]) || p + t.Length == end || !IsIdent(s[p + t.Length]));
		}

		bool Eat(string t)
		{
			if (!At(t)) return false;
			p += t.Length;
			return true;
		}

		void Expect(string t)
		{
			if (!Eat(t)) throw new ScriptError("expected '" + t + "' at " + p);
		}

		string Name()
		{
			Ws();
			int b = p;
			while (p < end && IsIdent(s[p])) p++;
			if (b == p) throw new ScriptError("unexpected '" + (p < end ? s[p].ToString() : "end") + "' at " + p);
			return s.Substring(b, p - b);
		}

		public static bool Truthy(object v) => v is bool b ? b : v is double d ? d != 0 && !double.IsNaN(d) : v is string str ? str.Length > 0 : v != null;

		static string TypeOf(object v) => v == null ? "undefined" : v is string ? "string" : v is double ? "number" : v is bool ? "boolean" : v is Native || v is Function ? "function" : "object";

		static double ToNum(object v) => v is double d ? d : v is bool b ? (b ? 1 : 0) : v is string str && double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : double.NaN;

		public static string ToStr(object v) => v switch
		{
			null => "undefined",
			string str => str,
			double d => d.ToString(CultureInfo.InvariantCulture),
			bool b => b ? "true" : "false",
			List<object> l => string.Join(",", l.Select(ToStr)),
			_ => "[object Object]",
		};

		/// <summary>JSON.stringify.</summary>
		public static string Json(object v) => v switch
		{
			null => "null",
			string str => "\"" + string.Concat(str.Select(c => c == '"' || c == '\\' ? "\\" + c : c < ' ' ? "\\u" + ((int)c).ToString("x4") : c.ToString())) + "\"",
			List<object> l => "[" + string.Join(",", l.Select(Json)) + "]",
			Dictionary<string, object> o => "{" + string.Join(",", o.Where(e => !(e.Value is Native || e.Value is Function)).Select(e => Json(e.Key) + ":" + Json(e.Value))) + "}",
			_ => ToStr(v),
		};
	}
}
