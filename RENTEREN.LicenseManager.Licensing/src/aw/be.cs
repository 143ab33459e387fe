// Stand-in for the library's hidden string table, which is not part of this source. Every entry
// returns its own name; the real texts (addresses, paths, tokens, messages) are not known here.
namespace aw
{
    internal static class be
    {
        internal static string D() => nameof(D);
        internal static string E() => nameof(E);
        internal static string F() => nameof(F);
        internal static string G() => nameof(G);
        internal static string H() => nameof(H);
        internal static string I() => nameof(I);
        internal static string J() => nameof(J);
        internal static string K() => nameof(K);
        internal static string L() => nameof(L);
        internal static string M() => nameof(M);
        internal static string N() => nameof(N);
        internal static string O() => nameof(O);
        internal static string P() => nameof(P);
        internal static string Q() => nameof(Q);
        internal static string R() => nameof(R);
        internal static string S() => nameof(S);
        internal static string T() => nameof(T);
        internal static string aC() => nameof(aC);
        internal static string aD() => nameof(aD);
        internal static string aE() => nameof(aE);
        internal static string aK() => nameof(aK);
        internal static string aL() => nameof(aL);
        internal static string aM() => nameof(aM);
        internal static string aN() => nameof(aN);
        internal static string aO() => nameof(aO);
        internal static string aP() => nameof(aP);
        internal static string aQ() => nameof(aQ);
        internal static string aR() => nameof(aR);
        internal static string aS() => nameof(aS);
        internal static string aU() => nameof(aU);
        internal static string aV() => nameof(aV);
        internal static string aW() => nameof(aW);
        internal static string ac() => nameof(ac);
        internal static string ad() => nameof(ad);
        internal static string ae() => nameof(ae);
        internal static string aj() => nameof(aj);
        internal static string ak() => nameof(ak);
        internal static string al() => nameof(al);
        internal static string am() => nameof(am);
        internal static string an() => nameof(an);
        internal static string ao() => nameof(ao);
        internal static string ap() => nameof(ap);
        internal static string aq() => nameof(aq);
        internal static string ar() => nameof(ar);
        internal static string au() => nameof(au);
        internal static string av() => nameof(av);
        internal static string c() => nameof(c);
        internal static string d() => nameof(d);
        internal static string e() => nameof(e);
        internal static string f() => nameof(f);
        internal static string g() => nameof(g);
        internal static string h() => nameof(h);
        internal static string i() => nameof(i);
        internal static string j() => nameof(j);
        internal static string k() => nameof(k);
        internal static string l() => nameof(l);
        internal static string m() => nameof(m);
        internal static string n() => nameof(n);
        internal static string o() => nameof(o);
        internal static string p() => nameof(p);
        internal static string q() => nameof(q);
        internal static string r() => nameof(r);
        internal static string s() => nameof(s);
        internal static string t() => nameof(t);
        internal static string w() => nameof(w);
    }
}
