/*
 * Turns script source text into a Script.Script syntax tree in one pass. A Tokenizer splits the
 * text into tokens that carry line numbers, and a set of recursive-descent methods, one per
 * grammar rule, read those tokens through that single shared Tokenizer and build the tree. Each
 * parsing method expects the current token to be the first token of its rule and leaves the
 * tokenizer on the first token after it, so the rules chain together with no other shared state.
 * Top-level constants, formulas, models and instances are gathered into lists, and expressions
 * descend a precedence ladder from || down to literals. The first syntax error throws an exception
 * naming the line, and parsing stops there.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ScriptCompiler
{
    public ScriptCompiler() { }

    /// <summary>
    /// Kinds of token the lexer produces. Unknown covers any character or sequence the lexer cannot
    /// place, such as a lone '|' or a malformed exponent, and EndOfStream is produced once the
    /// input is used up.
    /// </summary>
    private enum TokenType
    {
        Unknown,
        EndOfStream,
        Int,
        Float,
        String,
        LeftPar,
        RightPar,
        LeftBrace,
        RightBrace,
        LeftBracket,
        RightBracket,
        Colon,
        SemiColon,
        Comma,
        Op,
        Identifier,
        Keyword
    }

    /// <summary>
    /// One lexed token. Punctuation tokens carry only a type and a line, while identifiers,
    /// keywords, numbers, strings and operators also carry their text in Value.
    /// </summary>
    private class Token
    {
        public Token(TokenType type, Variant value, int line)
        {
            Type = type;
            Value = value;
            Line = line;
        }

        /// <summary>
        /// Used for punctuation, Unknown and EndOfStream, so Value stays null for these tokens.
        /// </summary>
        public Token(TokenType type, int line)
        {
            Type = type;
            Line = line;
        }

        public TokenType Type { get; private set; }

        public Variant Value { get; private set; }

        public int Line { get; private set; }

        /// <summary>
        /// A null value matches any token of the given type. Callers pass a value only for Keyword
        /// and Op tokens, which always carry one, so Value.AsString is never reached for a token
        /// without a value.
        /// </summary>
        public bool Match(TokenType type, string value)
        {
            if (Type != type)
                return false;
            if (value != null && Value.AsString != value)
                return false;
            return true;
        }

        public bool Match(TokenType type)
        {
            return Match(type, null);
        }

        public override string ToString()
        {
            // Builds the text that Unexpected puts into error messages, for example "<RightPar>"
            // or "<Op,'+='>".
            if (Value == null)
                return string.Format("<{0}>", Type.ToString());
            return string.Format("<{0},'{1}'>", Type.ToString(), Value.AsString);
        }
    }

    /// <summary>
    /// Hand-written lexer that holds the current token and at most one pushed-back token. It reads
    /// characters from a copy of the source that ends in an extra newline, and it counts newlines
    /// for error reporting.
    /// </summary>
    private class Tokenizer
    {
        /// <summary>
        /// Any word in this list becomes a Keyword token, never an Identifier, so none of these
        /// words can be used as a constant, attribute or variable name.
        /// </summary>
        private static readonly string[] Keywords = new string[] {
            "assert", "check", "const", "elif", "else", "event", "foreach", "formula", "if",
            "in", "instance", "model", "return", "set"
        };

        public Tokenizer(string content)
        {
            // The trailing newline means every non-space token is followed by at least one more
            // character. The one-character lookahead checks below, such as "+" versus "+=" or the
            // end of a digit run, therefore read _content[_pos] without first testing for the end.
            _content = content + '\n';
            _pos = 0;
            _line = 1;
            // Primes Token so that the parser can inspect the first token right after
            // construction.
            MoveNext();
        }

        public Token Token { get; private set; }

        /// <summary>
        /// Advances to the next token. A token saved by PushBack is returned first, and lexing
        /// resumes only after that slot is empty.
        /// </summary>
        public void Consume()
        {
            if (_next != null)
            {
                Token = _next;
                _next = null;
            }
            else
                MoveNext();
        }

        /// <summary>
        /// Makes the given token current again and saves the token that was current into _next. The
        /// following Consume therefore returns to where lexing had reached. There is only one slot,
        /// so a second PushBack before a Consume would overwrite it.
        /// </summary>
        public void PushBack(Token token)
        {
            _next = Token;
            Token = token;
        }

        /// <summary>
        /// Leaves exactly one token in Token; the parser looks ahead by only this one token, and
        /// only Pair steps back, by one token, through PushBack.
        /// </summary>
        private void MoveNext()
        {
            // skip over spaces
            while (_pos != _content.Length && Char.IsWhiteSpace(_content[_pos]))
            {
                // Newlines are counted only here, while skipping whitespace, so each token's Line
                // is the line on which it starts.
                if (_content[_pos] == '\n')
                    _line++;
                _pos++;
            }

            // Whitespace at the end is always consumed, so the appended newline leads here. Every
            // later call also returns a fresh EndOfStream token, because _pos stays at the end.
            if (_pos == _content.Length)
            {
                Token = new Token(TokenType.EndOfStream, _line);
            }
            else if (isIdentifierStart(_content[_pos]))
            {
                string value = String.Empty;
                // '.', '[' and ']' continue an identifier but digits do not. So a.b[c] is one
                // Identifier token, while a1 lexes as Identifier "a" followed by Int "1".
                while (isIdentifier(_content[_pos]))
                    value += _content[_pos++];
                // The keyword check runs on the whole scanned word, so "iffy" is an Identifier and
                // "if" is a Keyword.
                Token = new Token(isKeyword(value) ? TokenType.Keyword : TokenType.Identifier,
                    new Variant(value), _line);
            }
            else if (Char.IsDigit(_content[_pos]))
            {
                string value = String.Empty;
                TokenType type = TokenType.Int;
                while (Char.IsDigit(_content[_pos]))
                    value += _content[_pos++];
                // A dot after the digits makes the token a Float even when no digits follow: "3."
                // gives Float "3.". A leading dot is not a number start, so ".5" gives Unknown and
                // then Int "5".
                if (_content[_pos] == '.')
                {
                    type = TokenType.Float;
                    value += _content[_pos++];
                    while (Char.IsDigit(_content[_pos]))
                        value += _content[_pos++];
                }
                // Exponent part, with or without a fraction: "1e5" and "2.5E-3" are Float. "1e" or
                // "1e+" become Unknown, but their text is still kept in Value.
                if (_content[_pos] == 'e' || _content[_pos] == 'E')
                {
                    type = TokenType.Float;
                    value += _content[_pos++];
                    if (_content[_pos] == '+' || _content[_pos] == '-')
                        value += _content[_pos++];
                    if (!Char.IsDigit(_content[_pos]))
                        type = TokenType.Unknown;
                    while (Char.IsDigit(_content[_pos]))
                        value += _content[_pos++];
                }
                Token = new Token(type, new Variant(value), _line);
            }
            else if (_content[_pos] == '(')
            {
                ++_pos;
                Token = new Token(TokenType.LeftPar, _line);
            }
            else if (_content[_pos] == ')')
            {
                ++_pos;
                Token = new Token(TokenType.RightPar, _line);
            }
            else if (_content[_pos] == '{')
            {
                ++_pos;
                Token = new Token(TokenType.LeftBrace, _line);
            }
            else if (_content[_pos] == '}')
            {
                ++_pos;
                Token = new Token(TokenType.RightBrace, _line);
            }
            else if (_content[_pos] == '[')
            {
                ++_pos;
                Token = new Token(TokenType.LeftBracket, _line);
            }
            else if (_content[_pos] == ']')
            {
                ++_pos;
                Token = new Token(TokenType.RightBracket, _line);
            }
            else if (_content[_pos] == ':')
            {
                ++_pos;
                Token = new Token(TokenType.Colon, _line);
            }
            else if (_content[_pos] == ';')
            {
                ++_pos;
                Token = new Token(TokenType.SemiColon, _line);
            }
            else if (_content[_pos] == ',')
            {
                ++_pos;
                Token = new Token(TokenType.Comma, _line);
            }
            else if (_content[_pos] == '+')
            {
                ++_pos;
                // Every operator character is checked for a following '=' so the longest operator
                // wins: "+=" is one token, and "+ =" with a space gives "+" and then "=".
                if (_content[_pos] != '=')
                    Token = new Token(TokenType.Op, new Variant("+"), _line);
                else
                {
                    ++_pos;
                    Token = new Token(TokenType.Op, new Variant("+="), _line);
                }
            }
            else if (_content[_pos] == '-')
            {
                ++_pos;
                if (_content[_pos] != '=')
                    Token = new Token(TokenType.Op, new Variant("-"), _line);
                else
                {
                    ++_pos;
                    Token = new Token(TokenType.Op, new Variant("-="), _line);
                }
            }
            else if (_content[_pos] == '*')
            {
                ++_pos;
                if (_content[_pos] != '=')
                    Token = new Token(TokenType.Op, new Variant("*"), _line);
                else
                {
                    ++_pos;
                    Token = new Token(TokenType.Op, new Variant("*="), _line);
                }
            }
            else if (_content[_pos] == '/')
            {
                ++_pos;
                if (_content[_pos] != '=')
                    Token = new Token(TokenType.Op, new Variant("/"), _line);
                else
                {
                    ++_pos;
                    Token = new Token(TokenType.Op, new Variant("/="), _line);
                }
            }
            else if (_content[_pos] == '^')
            {
                ++_pos;
                if (_content[_pos] != '=')
                    Token = new Token(TokenType.Op, new Variant("^"), _line);
                else
                {
                    ++_pos;
                    Token = new Token(TokenType.Op, new Variant("^="), _line);
                }
            }
            else if (_content[_pos] == '<')
            {
                ++_pos;
                if (_content[_pos] != '=')
                    Token = new Token(TokenType.Op, new Variant("<"), _line);
                else
                {
                    ++_pos;
                    Token = new Token(TokenType.Op, new Variant("<="), _line);
                }
            }
            else if (_content[_pos] == '>')
            {
                ++_pos;
                if (_content[_pos] != '=')
                    Token = new Token(TokenType.Op, new Variant(">"), _line);
                else
                {
                    ++_pos;
                    Token = new Token(TokenType.Op, new Variant(">="), _line);
                }
            }
            else if (_content[_pos] == '=')
            {
                ++_pos;
                if (_content[_pos] != '=')
                    Token = new Token(TokenType.Op, new Variant("="), _line);
                else
                {
                    ++_pos;
                    Token = new Token(TokenType.Op, new Variant("=="), _line);
                }
            }
            else if (_content[_pos] == '|')
            {
                ++_pos;
                // A single '|' gives an Unknown token and consumes only that one character. The
                // same holds for '&' below.
                if (_content[_pos] != '|')
                    Token = new Token(TokenType.Unknown, _line);
                else
                {
                    ++_pos;
                    Token = new Token(TokenType.Op, new Variant("||"), _line);
                }
            }
            else if (_content[_pos] == '&')
            {
                ++_pos;
                if (_content[_pos] != '&')
                    Token = new Token(TokenType.Unknown, _line);
                else
                {
                    ++_pos;
                    Token = new Token(TokenType.Op, new Variant("&&"), _line);
                }
            }
            else if (_content[_pos] == '"')
            {
                // Everything up to the next double quote is taken verbatim as the string value,
                // with no escape handling and without the quotes. Newlines inside the quotes are
                // kept in the value and are not counted in _line.
                ++_pos;
                string value = String.Empty;
                while (_content[_pos] != '"')
                    value += _content[_pos++];
                ++_pos;
                Token = new Token(TokenType.String, new Variant(value), _line);
            }
            else
            {
                // Any other character is consumed on its own as an Unknown token, so the parser
                // reports it through Unexpected.
                ++_pos;
                Token = new Token(TokenType.Unknown, _line);
            }
        }

        private bool isIdentifierStart(char ch)
        {
            return Char.IsLetter(ch) || ch == '_' || ch == '@';
        }

        private bool isIdentifier(char ch)
        {
            return isIdentifierStart(ch) || ch == '.' || ch == '[' || ch == ']';
        }

        private bool isKeyword(string value)
        {
            return Keywords.Contains(value);
        }

        /// <summary>
        /// Source text with the extra trailing newline added by the constructor.
        /// </summary>
        private string _content;
        /// <summary>
        /// Index of the next character that has not been lexed yet.
        /// </summary>
        private int _pos;
        /// <summary>
        /// 1-based line number that is stamped on each new token.
        /// </summary>
        private int _line;
        /// <summary>
        /// Token saved by PushBack; it is null whenever no token is pending.
        /// </summary>
        private Token _next;
    }

    /// <summary>
    /// Each call builds its own Tokenizer, and the compiler keeps no state between calls. Malformed
    /// input ends in an Exception whose message names the line.
    /// </summary>
    public Script.Script Compile(string content)
    {
        Tokenizer tokenizer = new Tokenizer(content);
        return Script(tokenizer);
    }

    /// <summary>
    /// Root rule: it repeats top-level declarations until EndOfStream and sorts each one into its
    /// list by its leading keyword.
    /// </summary>
    private Script.Script Script(Tokenizer tokenizer)
    {
        Script.Script script = new Script.Script();
        script.Constants = new List<Script.Binding>();
        script.Formulas = new List<Script.Formula>();
        script.Models = new List<Script.Model>();
        script.Instances = new List<Script.Instance>();

        // Every branch either consumes a whole declaration or throws, so this loop always makes
        // progress or ends.
        while (!tokenizer.Token.Match(TokenType.EndOfStream))
        {
            if (tokenizer.Token.Match(TokenType.Keyword, "const"))
                script.Constants.Add(Constant(tokenizer));
            else if (tokenizer.Token.Match(TokenType.Keyword, "formula"))
                script.Formulas.Add(Formula(tokenizer));
            else if (tokenizer.Token.Match(TokenType.Keyword, "model"))
                script.Models.Add(Model(tokenizer));
            else if (tokenizer.Token.Match(TokenType.Keyword, "instance"))
                script.Instances.Add(Instance(tokenizer));
            else
                Unexpected(tokenizer);
        }
        return script;
    }

    /// <summary>
    /// Parses "const NAME = expression;" into a Binding with a name and an expression.
    /// </summary>
    private Script.Binding Constant(Tokenizer tokenizer)
    {
        Script.Binding constant = new Script.Binding();
        // Callers reach this only when the current token already matches. The check keeps the rule
        // correct if it is called from elsewhere. Error throws, so the code after a failed check
        // never runs.
        if (!tokenizer.Token.Match(TokenType.Keyword, "const"))
            Error("Missing const keyword", tokenizer);
        tokenizer.Consume();
        if (!tokenizer.Token.Match(TokenType.Identifier))
            Error("Missing constant name", tokenizer);
        constant.Name = tokenizer.Token.Value.AsString;
        tokenizer.Consume();
        if (!tokenizer.Token.Match(TokenType.Op, "="))
            Error("Missing equal sign", tokenizer);
        tokenizer.Consume();
        constant.Expression = OrExpr(tokenizer);
        if (!tokenizer.Token.Match(TokenType.SemiColon))
            Error("Missing semicolon", tokenizer);
        tokenizer.Consume();
        return constant;
    }

    /// <summary>
    /// Shared by formula, check and event definitions, which differ only in their leading keyword.
    /// The name is optional, so anonymous formulas parse with a null Name, and the argument list in
    /// parentheses is also optional.
    /// </summary>
    private Script.Formula Formula(Tokenizer tokenizer, string keyword)
    {
        Script.Formula formula = new Script.Formula();
        if (!tokenizer.Token.Match(TokenType.Keyword, keyword))
            Error(string.Format("Missing {0} keyword", keyword), tokenizer);
        tokenizer.Consume();
        if (tokenizer.Token.Match(TokenType.Identifier))
        {
            formula.Name = tokenizer.Token.Value.AsString;
            tokenizer.Consume();
        }
        if (tokenizer.Token.Match(TokenType.LeftPar))
        {
            tokenizer.Consume();
            // Arguments demands at least one identifier, so empty parentheses "()" fail with
            // "Unexpected <RightPar>". Leaving out the parentheses gives an empty argument list.
            formula.Arguments = Arguments(tokenizer);
            if (!tokenizer.Token.Match(TokenType.RightPar))
                Error("Missing close parenthesis", tokenizer);
            tokenizer.Consume();
        }
        else
        {
            formula.Arguments = new List<string>();
        }        
        formula.Block = Block(tokenizer);
        return formula;
    }

    private Script.Formula Formula(Tokenizer tokenizer)
    {
        return Formula(tokenizer, "formula");
    }

    /// <summary>
    /// Parses "model NAME [: PARENT] { check... event... }". The body may hold only check and event
    /// formulas, in any order and any number.
    /// </summary>
    private Script.Model Model(Tokenizer tokenizer)
    {
        Script.Model model = new Script.Model();
        if (!tokenizer.Token.Match(TokenType.Keyword, "model"))
            Error("Missing model keyword", tokenizer);
        tokenizer.Consume();
        if (!tokenizer.Token.Match(TokenType.Identifier))
            Error("Missing model name", tokenizer);
        model.Name = tokenizer.Token.Value.AsString;
        tokenizer.Consume();
        if (tokenizer.Token.Match(TokenType.Colon))
        {
            tokenizer.Consume();
            if (!tokenizer.Token.Match(TokenType.Identifier))
                Error("Missing base model name", tokenizer);
            model.Parent = tokenizer.Token.Value.AsString;
            tokenizer.Consume();
        }
        if (!tokenizer.Token.Match(TokenType.LeftBrace))
            Error("Missing open brace", tokenizer);
        tokenizer.Consume();
        model.Checks = new List<Script.Formula>();
        model.Events = new List<Script.Formula>();
        // The loop runs while the current token is a keyword. The first non-keyword, usually '}',
        // ends it, and the close-brace check then applies.
        while (tokenizer.Token.Match(TokenType.Keyword))
        {
            string keyword = tokenizer.Token.Value.AsString;
            switch (keyword)
            {
                case "check":
                    model.Checks.Add(Formula(tokenizer, keyword));
                    break;
                case "event":
                    model.Events.Add(Formula(tokenizer, keyword));
                    break;
                default:
                    // Any other keyword inside a model, such as "set", throws here.
                    Unexpected(tokenizer);
                    break;
            }
        }
        if (!tokenizer.Token.Match(TokenType.RightBrace))
            Error("Missing close brace", tokenizer);
        tokenizer.Consume();
        return model;
    }

    /// <summary>
    /// Same shape as Model, but an instance body may also hold "set" attribute bindings. Its parent
    /// after the colon is reported as a base model name.
    /// </summary>
    private Script.Instance Instance(Tokenizer tokenizer)
    {
        Script.Instance instance = new Script.Instance();
        if (!tokenizer.Token.Match(TokenType.Keyword, "instance"))
            Error("Missing instance keyword", tokenizer);
        tokenizer.Consume();
        if (!tokenizer.Token.Match(TokenType.Identifier))
            Error("Missing instance name", tokenizer);
        instance.Name = tokenizer.Token.Value.AsString;
        tokenizer.Consume();
        if (tokenizer.Token.Match(TokenType.Colon))
        {
            tokenizer.Consume();
            if (!tokenizer.Token.Match(TokenType.Identifier))
                Error("Missing base model name", tokenizer);
            instance.Parent = tokenizer.Token.Value.AsString;
            tokenizer.Consume();
        }
        if (!tokenizer.Token.Match(TokenType.LeftBrace))
            Error("Missing open brace", tokenizer);
        tokenizer.Consume();
        instance.Checks = new List<Script.Formula>();
        instance.Events = new List<Script.Formula>();
        instance.Attributes = new List<Script.Binding>();
        while (tokenizer.Token.Match(TokenType.Keyword))
        {
            string keyword = tokenizer.Token.Value.AsString;
            switch (keyword)
            {
                case "check":
                    instance.Checks.Add(Formula(tokenizer, keyword));
                    break;
                case "event":
                    instance.Events.Add(Formula(tokenizer, keyword));
                    break;
                case "set":
                    instance.Attributes.Add(Attribute(tokenizer));
                    break;
                default:
                    Unexpected(tokenizer);
                    break;
            }
        }
        if (!tokenizer.Token.Match(TokenType.RightBrace))
            Error("Missing close brace", tokenizer);
        tokenizer.Consume();
        return instance;
    }

    /// <summary>
    /// Parses "set NAME = value;". The value is either a full formula definition or an expression,
    /// and either form must end with a semicolon, for example "set f = formula (a) { return a; };".
    /// </summary>
    private Script.Binding Attribute(Tokenizer tokenizer)
    {
        Script.Binding attribute = new Script.Binding();
        if (!tokenizer.Token.Match(TokenType.Keyword, "set"))
            Error("Missing set keyword", tokenizer);
        tokenizer.Consume();
        if (!tokenizer.Token.Match(TokenType.Identifier))
            Error("Missing attribute name", tokenizer);
        attribute.Name = tokenizer.Token.Value.AsString;
        tokenizer.Consume();
        if (!tokenizer.Token.Match(TokenType.Op, "="))
            Error("Missing equal sign", tokenizer);
        tokenizer.Consume();
        // A value starting with the formula keyword goes into Formula and leaves Expression null.
        // Otherwise only Expression is set.
        if (tokenizer.Token.Match(TokenType.Keyword, "formula"))
        {
            attribute.Formula = Formula(tokenizer);
        }
        else
        {
            attribute.Expression = OrExpr(tokenizer);
        }
        if (!tokenizer.Token.Match(TokenType.SemiColon))
            Error("Missing semicolon", tokenizer);
        tokenizer.Consume();
        return attribute;
    }

    /// <summary>
    /// Reads one or more comma-separated identifiers and stops at the first token that is not a
    /// comma. For "a, b)" it returns ["a", "b"] and leaves ')' current.
    /// </summary>
    private List<string> Arguments(Tokenizer tokenizer)
    {
        List<string> arguments = new List<string>();
        if (!tokenizer.Token.Match(TokenType.Identifier))
            Unexpected(tokenizer);
        arguments.Add(tokenizer.Token.Value.AsString);
        tokenizer.Consume();
        while (tokenizer.Token.Match(TokenType.Comma))
        {
            tokenizer.Consume();
            if (!tokenizer.Token.Match(TokenType.Identifier))
                Unexpected(tokenizer);
            arguments.Add(tokenizer.Token.Value.AsString);
            tokenizer.Consume();
        }
        return arguments;
    }

    /// <summary>
    /// Braced statement list. An empty block "{}" gives an empty list, because Statements stops at
    /// once on '}'.
    /// </summary>
    private List<Script.Statement> Block(Tokenizer tokenizer)
    {
        if (!tokenizer.Token.Match(TokenType.LeftBrace))
            Error("Missing open brace", tokenizer);
        tokenizer.Consume();
        List<Script.Statement> block = Statements(tokenizer);
        if (!tokenizer.Token.Match(TokenType.RightBrace))
            Error("Missing close brace", tokenizer);
        tokenizer.Consume();
        return block;
    }

    /// <summary>
    /// Reads statements until a token appears that cannot start one, and leaves that token for the
    /// caller. Block then requires it to be '}'.
    /// </summary>
    private List<Script.Statement> Statements(Tokenizer tokenizer)
    {
        List<Script.Statement> statements = new List<Script.Statement>();
        while (true)
        {
            // A new Statement is filled in for each iteration, and exactly one of its fields is
            // set, chosen by the leading token.
            Script.Statement statement = new Script.Statement();
            if (tokenizer.Token.Match(TokenType.Identifier))
            {
                // Any statement that starts with an identifier is taken as an assignment.
                statement.Assignment = AssignStmt(tokenizer);
            }
            else if (tokenizer.Token.Match(TokenType.Keyword, "assert"))
            {
                statement.Assertion = AssertStmt(tokenizer);
            }
            else if (tokenizer.Token.Match(TokenType.Keyword, "if"))
            {
                statement.IfStatement = IfStmt(tokenizer);
            }
            else if (tokenizer.Token.Match(TokenType.Keyword, "foreach"))
            {
                statement.ForeachStatement = ForeachStmt(tokenizer);
            }
            else if (tokenizer.Token.Match(TokenType.Keyword, "return"))
            {
                statement.ReturnStatement = ReturnStmt(tokenizer);
            }
            else
                break;
            statements.Add(statement);
        }
        return statements;
    }

    /// <summary>
    /// Parses "NAME op expression;", where op is "=" or one of the compound forms "+=", "-=", "*=",
    /// "/=", "^=".
    /// </summary>
    private Script.AssignStatement AssignStmt(Tokenizer tokenizer)
    {
        Script.AssignStatement stmt = new Script.AssignStatement();
        if (!tokenizer.Token.Match(TokenType.Identifier))
            Error("Missing identifier", tokenizer);
        stmt.Identifier = tokenizer.Token.Value.AsString;
        tokenizer.Consume();
        // Any Op token passes this first test, and the switch below then narrows it. For example,
        // "x < 1;" fails with "Missing assignment operator".
        if (!tokenizer.Token.Match(TokenType.Op))
            Error("Missing assignment operator", tokenizer);
        switch (tokenizer.Token.Value.AsString)
        {
            case "=":
            case "+=":
            case "-=":
            case "*=":
            case "/=":
            case "^=":
                stmt.Op = tokenizer.Token.Value.AsString;
                break;
            default:
                Error("Missing assignment operator", tokenizer);
                break;
        }
        tokenizer.Consume();
        stmt.Expression = OrExpr(tokenizer);
        if (!tokenizer.Token.Match(TokenType.SemiColon))
            Error("Missing semicolon", tokenizer);
        tokenizer.Consume();
        return stmt;
    }

    private Script.Expression AssertStmt(Tokenizer tokenizer)
    {
        if (!tokenizer.Token.Match(TokenType.Keyword, "assert"))
            Error("Missing assert keyword", tokenizer);
        tokenizer.Consume();
        Script.Expression expr = OrExpr(tokenizer);
        if (!tokenizer.Token.Match(TokenType.SemiColon))
            Error("Missing semicolon", tokenizer);
        tokenizer.Consume();
        return expr;
    }

    /// <summary>
    /// Handles both "if" and "elif" links. An elif is parsed by a recursive call whose result is
    /// stored in ElifStatement, so a chain becomes a linked list of IfStatements.
    /// </summary>
    private Script.IfStatement IfStmt(Tokenizer tokenizer, bool elif)
    {
        Script.IfStatement stmt = new Script.IfStatement();
        string keyword = elif ? "elif" : "if";
        if (!tokenizer.Token.Match(TokenType.Keyword, keyword))
            Error(string.Format("Missing {0} keyword", keyword), tokenizer);
        tokenizer.Consume();
        if (!tokenizer.Token.Match(TokenType.LeftPar))
            Error("Missing open parenthesis", tokenizer);
        tokenizer.Consume();
        stmt.Condition = OrExpr(tokenizer);
        if (!tokenizer.Token.Match(TokenType.RightPar))
            Error("Missing close parenthesis", tokenizer);
        tokenizer.Consume();
        stmt.Block = Block(tokenizer);
        // The else block attaches to the last link of the chain. For "if (a) {..} elif (b) {..}
        // else {..}" the outer node's ElifStatement holds b, and that inner node holds the
        // ElseBlock.
        if (tokenizer.Token.Match(TokenType.Keyword, "elif"))
        {
            stmt.ElifStatement = IfStmt(tokenizer, true);
        }
        else if (tokenizer.Token.Match(TokenType.Keyword, "else"))
        {
            tokenizer.Consume();
            stmt.ElseBlock = Block(tokenizer);
        }
        return stmt;
    }

    private Script.IfStatement IfStmt(Tokenizer tokenizer)
    {
        return IfStmt(tokenizer, false);
    }

    /// <summary>
    /// Parses "foreach (VAR in expression) { ... }". "in" is a keyword token, so the loop variable
    /// cannot be named "in".
    /// </summary>
    private Script.ForeachStatement ForeachStmt(Tokenizer tokenizer)
    {
        Script.ForeachStatement stmt = new Script.ForeachStatement();
        if (!tokenizer.Token.Match(TokenType.Keyword, "foreach"))
            Error("Missing foreach keyword", tokenizer);
        tokenizer.Consume();
        if (!tokenizer.Token.Match(TokenType.LeftPar))
            Error("Missing open parenthesis", tokenizer);
        tokenizer.Consume();
        if (!tokenizer.Token.Match(TokenType.Identifier))
            Error("Missing foreach variable", tokenizer);
        stmt.Variable = tokenizer.Token.Value.AsString;
        tokenizer.Consume();
        if (!tokenizer.Token.Match(TokenType.Keyword, "in"))
            Error("Missing in keyword", tokenizer);
        tokenizer.Consume();
        stmt.Scope = OrExpr(tokenizer);
        if (!tokenizer.Token.Match(TokenType.RightPar))
            Error("Missing close parenthesis", tokenizer);
        tokenizer.Consume();
        stmt.Block = Block(tokenizer);
        return stmt;
    }

    private Script.Expression ReturnStmt(Tokenizer tokenizer)
    {
        if (!tokenizer.Token.Match(TokenType.Keyword, "return"))
            Error("Missing return keyword", tokenizer);
        tokenizer.Consume();
        Script.Expression expr = OrExpr(tokenizer);
        if (!tokenizer.Token.Match(TokenType.SemiColon))
            Error("Missing semicolon", tokenizer);
        tokenizer.Consume();
        return expr;
    }

    /// <summary>
    /// Lowest precedence level. The loop folds the chain to the left, so "a || b || c" becomes (a
    /// || b) || c. Each BinaryExpression is wrapped in a fresh Expression through Expression_.
    /// </summary>
    private Script.Expression OrExpr(Tokenizer tokenizer)
    {
        Script.Expression left = AndExpr(tokenizer);
        while (tokenizer.Token.Match(TokenType.Op, "||"))
        {
            Script.BinaryExpression expr = new Script.BinaryExpression();
            expr.Op = tokenizer.Token.Value.AsString;
            expr.Left = left;
            tokenizer.Consume();
            expr.Right = AndExpr(tokenizer);
            left = new Script.Expression();
            left.Expression_ = expr;
        }
        return left;
    }

    /// <summary>
    /// Binds tighter than ||, so "a || b &amp;&amp; c" parses as a || (b &amp;&amp; c). It folds
    /// left in the same way as OrExpr.
    /// </summary>
    private Script.Expression AndExpr(Tokenizer tokenizer)
    {
        Script.Expression left = CondExpr(tokenizer);
        while (tokenizer.Token.Match(TokenType.Op, "&&"))
        {
            Script.BinaryExpression expr = new Script.BinaryExpression();
            expr.Op = tokenizer.Token.Value.AsString;
            expr.Left = left;
            tokenizer.Consume();
            expr.Right = CondExpr(tokenizer);
            left = new Script.Expression();
            left.Expression_ = expr;
        }
        return left;
    }

    /// <summary>
    /// Comparison is not repeated: at most one comparison operator is taken. In "a &lt; b &lt; c"
    /// the second '&lt;' is left for the caller, which then meets an unexpected token.
    /// </summary>
    private Script.Expression CondExpr(Tokenizer tokenizer)
    {
        Script.Expression left = AddExpr(tokenizer);
        if (tokenizer.Token.Match(TokenType.Op))
        {
            switch (tokenizer.Token.Value.AsString)
            {
                case "<":
                case ">":
                case "<=":
                case ">=":
                case "==":
                    Script.BinaryExpression expr = new Script.BinaryExpression();
                    expr.Op = tokenizer.Token.Value.AsString;
                    expr.Left = left;
                    tokenizer.Consume();
                    expr.Right = AddExpr(tokenizer);
                    left = new Script.Expression();
                    left.Expression_ = expr;
                    break;
            }
        }
        return left;
    }

    /// <summary>
    /// Left-associative + and -: "1 - 2 - 3" folds to (1 - 2) - 3.
    /// </summary>
    private Script.Expression AddExpr(Tokenizer tokenizer)
    {
        Script.Expression left = MulExpr(tokenizer);
        while (tokenizer.Token.Match(TokenType.Op))
        {
            switch (tokenizer.Token.Value.AsString)
            {
                case "+":
                case "-":
                    Script.BinaryExpression expr = new Script.BinaryExpression();
                    expr.Op = tokenizer.Token.Value.AsString;
                    expr.Left = left;
                    tokenizer.Consume();
                    expr.Right = MulExpr(tokenizer);
                    left = new Script.Expression();
                    left.Expression_ = expr;
                    break;
                // Any other operator, such as '<' or "+=", ends this level and is left for an
                // outer rule or statement to handle.
                default:
                    return left;
            }
        }
        return left;
    }

    /// <summary>
    /// Left-associative * and /, binding tighter than + and -, so "1 + 2 * 3" gives 1 + (2 * 3).
    /// </summary>
    private Script.Expression MulExpr(Tokenizer tokenizer)
    {
        Script.Expression left = PowerExpr(tokenizer);
        while (tokenizer.Token.Match(TokenType.Op))
        {
            switch (tokenizer.Token.Value.AsString)
            {
                case "*":
                case "/":
                    Script.BinaryExpression expr = new Script.BinaryExpression();
                    expr.Op = tokenizer.Token.Value.AsString;
                    expr.Left = left;
                    tokenizer.Consume();
                    expr.Right = PowerExpr(tokenizer);
                    left = new Script.Expression();
                    left.Expression_ = expr;
                    break;
                default:
                    return left;
            }
        }
        return left;
    }

    /// <summary>
    /// Right-associative power: the right operand is another PowerExpr, so "2 ^ 3 ^ 2" parses as 2
    /// ^ (3 ^ 2). It binds tighter than * and /.
    /// </summary>
    private Script.Expression PowerExpr(Tokenizer tokenizer)
    {
        Script.Expression left = Term(tokenizer);
        if (tokenizer.Token.Match(TokenType.Op, "^"))
        {
            Script.BinaryExpression expr = new Script.BinaryExpression();
            expr.Op = tokenizer.Token.Value.AsString;
            expr.Left = left;
            tokenizer.Consume();
            expr.Right = PowerExpr(tokenizer);
            left = new Script.Expression();
            left.Expression_ = expr;
        }
        return left;
    }

    /// <summary>
    /// A parenthesised expression is returned as it is, with no extra node, because the tree shape
    /// already records the grouping. Anything else must be a literal or an identifier, so a leading
    /// '-' as in "-1" reaches Unexpected.
    /// </summary>
    private Script.Expression Term(Tokenizer tokenizer)
    {
        if (tokenizer.Token.Match(TokenType.LeftPar))
        {
            tokenizer.Consume();
            Script.Expression expr = OrExpr(tokenizer);
            if (!tokenizer.Token.Match(TokenType.RightPar))
                Error("Missing close parenthesis", tokenizer);
            tokenizer.Consume();
            return expr;
        }
        else
        {
            return new Script.Expression() { Constant = ConstExpr(tokenizer) };
        }
    }

    /// <summary>
    /// Fills exactly one field of the Constant, chosen by the token type. Numeric text is converted
    /// through Variant's AsInt and AsFloat, and a '[' starts an array literal.
    /// </summary>
    private Script.Constant ConstExpr(Tokenizer tokenizer)
    {
        Script.Constant constant = new Script.Constant();
        if (tokenizer.Token.Match(TokenType.Identifier))
        {
            constant.Identifier = tokenizer.Token.Value.AsString;
            tokenizer.Consume();
        }
        else if (tokenizer.Token.Match(TokenType.Int))
        {
            constant.IntValue = tokenizer.Token.Value.AsInt;
            tokenizer.Consume();
        }
        else if (tokenizer.Token.Match(TokenType.Float))
        {
            constant.FloatValue = tokenizer.Token.Value.AsFloat;
            tokenizer.Consume();
        }
        else if (tokenizer.Token.Match(TokenType.String))
        {
            constant.StringValue = tokenizer.Token.Value.AsString;
            tokenizer.Consume();
        }
        else if (tokenizer.Token.Match(TokenType.LeftBracket))
        {
            // ListExpr consumes the brackets itself, so no Consume call follows here, unlike the
            // other branches.
            constant.ArrayValue = ListExpr(tokenizer);
        }
        else
        {
            Unexpected(tokenizer);
        }
        return constant;
    }

    /// <summary>
    /// Parses "[pair, pair, ...]". "[]" gives an empty Pairs list, and a trailing comma as in
    /// "[a,]" fails because Pair finds ']' where a value should begin.
    /// </summary>
    private Script.AssocArray ListExpr(Tokenizer tokenizer)
    {
        if (!tokenizer.Token.Match(TokenType.LeftBracket))
            Error("Missing open bracket", tokenizer);
        tokenizer.Consume();
        Script.AssocArray list = new Script.AssocArray();
        list.Pairs = new List<Script.KeyValuePair>();
        if (!tokenizer.Token.Match(TokenType.RightBracket))
        {
            list.Pairs.Add(Pair(tokenizer));
        }
        while (tokenizer.Token.Match(TokenType.Comma))
        {
            tokenizer.Consume();
            list.Pairs.Add(Pair(tokenizer));
        }
        if (!tokenizer.Token.Match(TokenType.RightBracket))
            Error("Missing close bracket", tokenizer);
        tokenizer.Consume();
        return list;
    }

    /// <summary>
    /// A pair is "KEY: expression" or a bare expression. In "[x: 1, y]" the first pair has Key "x"
    /// and Value 1, and the second has a null Key and Value y.
    /// </summary>
    private Script.KeyValuePair Pair(Tokenizer tokenizer)
    {
        Script.KeyValuePair pair = new Script.KeyValuePair();
        if (tokenizer.Token.Match(TokenType.Identifier))
        {
            // we are optimistic and assume key is an identifier, but fall back
            // to expression if it turns out to be something else; the identifier
            // is then pushed back, so the expression starts with it
            pair.Key = tokenizer.Token.Value.AsString;
            // The identifier token is kept so that it can be restored through PushBack if no colon
            // follows.
            Token keyToken = tokenizer.Token;
            tokenizer.Consume();
            if (tokenizer.Token.Match(TokenType.Colon))
            {
                tokenizer.Consume();
                pair.Value = OrExpr(tokenizer);
            }
            else
            {
                tokenizer.PushBack(keyToken);
                pair.Value = OrExpr(tokenizer);
                // Key was set before the colon test and is cleared here, so keyless entries always
                // have a null Key.
                pair.Key = null;
            }
        }
        else
        {
            // Only identifiers can serve as keys. In ["a": 1] the string becomes the Value, and
            // the colon then fails with "Missing close bracket".
            pair.Value = OrExpr(tokenizer);
        }
        return pair;
    }

    private void Unexpected(Tokenizer tokenizer)
    {
        Error(string.Format("Unexpected {0}", tokenizer.Token.ToString()), tokenizer);
    }

    /// <summary>
    /// Always throws and never returns. Every "if (!match) Error(...)" check in the parser
    /// therefore ends parsing on a mismatch, and the line reported is that of the current token.
    /// </summary>
    private void Error(string message, Tokenizer tokenizer)
    {
        throw new Exception(string.Format("{0} at line {1}", message, tokenizer.Token.Line));
    }
}
