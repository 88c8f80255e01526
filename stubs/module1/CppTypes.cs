// Opaque stand-ins for the native C++ types that the decompiled Module1 names (the C++ standard
// library, nlohmann::json, msclr, and the string-literal types in `a`). The real layouts live in
// the native half of the mixed-mode library; the code reaches their fields only through byte
// offsets, so each is an empty struct here. The `a` types carry no text.
using System.Runtime.InteropServices;

namespace a
{
    internal struct bp { }
    internal struct bz { }
    internal struct ck { }
    internal struct ja { }
    internal struct jf { }
    internal struct jx { }
}

namespace msclr.interop.details
{
    internal struct char_buffer { }
}

namespace nlohmann.json_abi_v3_11_3
{
    internal struct ln
    {
        internal struct json_value { }
    }
    internal struct nt { }
}

namespace nlohmann.json_abi_v3_11_3.detail
{
    internal enum value_t : byte { }
    internal struct from_json_fn { }
    internal struct kc { }
    internal struct primitive_iterator_t { }
    internal struct pt { }
    internal struct qm { }
    internal struct so { }
}

namespace std
{
    internal struct _Container_base0 { }
    internal struct _One_then_variadic_args_t { }
    internal struct _Zero_then_variadic_args_t { }
    internal struct basic_ostream { }
    internal struct basic_ios { }
    internal struct basic_streambuf { }
    internal struct aj { }
    internal struct _String_val
    {
        internal struct _Bxty { }
    }
    internal struct am { }
    internal struct basic_stringstream { }
    internal struct basic_stringbuf { }
    internal struct dq { }
    internal struct fh { }
    internal struct fk { }
    internal struct fl { }
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct jg { }
    internal struct jq { }
    internal struct jy { }
    internal struct jz { }
    internal struct kh { }
    internal struct ku { }
    internal struct kz { }
    internal struct lb { }
    internal struct lc { }
    internal struct lf { }
    internal struct lr { }
    internal struct me { }
    internal struct nb { }
    internal struct nc { }
    internal struct nd { }
    internal struct ne { }
    internal struct nf { }
    internal struct ni { }
    internal struct nz { }
    internal struct oc { }
    internal struct oe { }
    internal struct oi { }
    internal struct oj { }
    internal struct om { }
    internal struct qj { }
    internal struct qn { }
    internal struct rf { }
    internal struct rh { }
    internal struct ri { }
    internal struct rl { }
    internal struct rm { }
    internal struct ro { }
    internal struct rp { }
    internal struct rz { }
    internal struct sb { }
    internal struct sc { }
    internal struct sd { }
    internal struct sf { }
    internal struct si { }
    internal struct sk { }
    internal struct sm { }
    internal struct sn { }
    internal struct sp { }
    internal struct sr { }
    internal struct basic_string { }
}
